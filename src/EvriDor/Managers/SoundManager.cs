using System.Collections.Generic;
using UnityEngine;

namespace EvriDor.Managers
{
    public class SoundManager : WSingleton<SoundManager>
    {

        #region Variables

        #region Public

        //Readonly variables
        public AudioClip[] sfxClips;        
        public AudioSource sfxSource;
       
        public enum AudioSourceType
        {
            UI,
            BgMusic,
            StackingUp_Freeze,
            StackingUp_Slice,
            StackingUp_Scrape,
            brick,
            block
        }

        public enum BrickMusic
        {
            bgMusic,
            dragMusic,
            dropMusic,
            passMusic,
            btnMusic,
            blockbgm,
            floow,
            rotate,
            desCubeMusic,
            gameOverMusic
        }

        public enum Clips_StackingUp
        {
            BeginGame,
            Restart,
            BrickScrape,
            BrickSlice,
            PerfectFreeze
        }

        #endregion

        #region Private
        //Referenced  Variables
        private ResourcesManager resManager;

        //Readonly variables
        private Dictionary<string, List<AudioClip>> audioDict;
        private Dictionary<string, AudioSource> sourceDict;
        private string[] sourceTypeStrings;
        private GameObject sourcePrefab;

        private float pitchPerLevel;
        private float basePitch;

        #endregion

        #region Public Editable
        public int pitchLevelAmount = 10;
        #endregion

        #endregion

        public SoundManager() { }

        // Use this for initialization
        public override void OnSingletonInit()
        {
            base.OnSingletonInit();

            Initialize();

        }


        private void Start()
        {
           

        }

        private void Initialize()
        {
            resManager = WSingleton<ResourcesManager>.Instance;
            LoadAudioClips();
            AddAudioSources();

        }

        /// <summary>
        /// Load all type of sound effect clips and put them in different key in audioDict
        /// </summary>
        private void LoadAudioClips()
        {
            audioDict = new Dictionary<string, List<AudioClip>>();
            AudioClip[] tempClips = resManager.GetAudioClips();

            string currentKeyString = null;


            for (int i = 0; i < tempClips.Length; i++)
            {
                if (tempClips[i].name.Contains("_"))
                {
                    List<AudioClip> tempList = new List<AudioClip>();
                    string[] tempStrings = tempClips[i].name.Split('_');
                    currentKeyString = tempStrings[0];

                    //keep adding next audio in the tempClips until come to next different keystring
                    do
                    {
                        tempList.Add(tempClips[i]);
                        i++;
                    }

                    while (i < tempClips.Length && tempClips[i].name.Split('_')[0] == currentKeyString);

                    audioDict.Add(tempStrings[0], tempList);
                    i--;
                }
                else
                {
                    List<AudioClip> tempList = new List<AudioClip> { tempClips[i] };
                    audioDict.Add(tempClips[i].name, tempList);
                }
            }
        }

        /// <summary>
        /// In this function, for every AudioSource game objects in Audio Manager,
        /// load an AudioSourcePrefab under them and set a SourceType for every source prefabs
        /// according to their names.
        /// </summary>

        private void AddAudioSources()
        {

         
            sourcePrefab = resManager.CreateGameObject("AudioSource_Default");
            sourceDict = new Dictionary<string, AudioSource>();

            sourceTypeStrings = System.Enum.GetNames(typeof(AudioSourceType));

            for (int i = 0; i < sourceTypeStrings.Length; i++)
            {
                GameObject sourceGO = Instantiate(sourcePrefab);
                sourceGO.transform.SetParent(this.transform);
                sourceGO.name = sourceTypeStrings[i];
                sourceDict.Add(sourceTypeStrings[i], sourceGO.GetComponent<AudioSource>());        
            }
        }



        public int GetClipListLength(string clipName)
        {
            return audioDict[clipName].Count;

        }

        /// <summary>
        /// Find the audiosource specifically used for the argument sourceType
        /// Play loop based on the argument
        /// </summary>
        /// <param name="sourceType">AudioSource type specifically used for this type</param>
        /// <param name="clipName">Clip from the AudioSource, you can find inside the Audio Manager > type of Audio Source</param>
        /// <param name="isLoop">The argument sets the loop or not for this clip</param>
        public void PlaySfx(AudioSourceType sourceType, string clipName, bool isLoop = false)
        {

            AudioSource audioSource = sourceDict[sourceType.ToString()];
            audioSource.clip = audioDict[clipName][0];
            audioSource.pitch = 1;

            audioSource.loop = isLoop;

            audioSource.Play();

        }

        /// <summary>
        /// Find the audiosource specifically used for the argument sourceType and the index
        /// eg. clipName = "button"; index = 1, means AudioSource for the type of  "AudioSourceType.UI"
        /// lists of Clips (AudioClips under the clipName)
        /// will always choose second clip whose clipName = "button"
        /// </summary>
        /// <param name="sourceType">AudioSource type specifically used for this source</param>
        /// <param name="clipName">Clip from the AudioSource, you can find inside the Audio Manager > type of Audio Source</param>
        /// <param name="index">The index used for the clip List</param>
        public void PlaySfx(AudioSourceType sourceType, string clipName, int index )
        {

            AudioSource audioSource = sourceDict[sourceType.ToString()];

            if(index >= audioDict[clipName].Count)
            {
                index = audioDict[clipName].Count - 1;
                Debug.LogWarning("Input index for " + clipName +" List is out of range. Playing clip of the last index.");
            }

            audioSource.clip = audioDict[clipName][index];
            audioSource.pitch = 1;

            audioSource.Play();

        }

        /// <summary>
        /// Find the audiosource specifically used for the argument sourceType and index & the pitch
        /// eg. clipName = "button" index =  1, pitch = 0.9~1.1 means AudioSource for the type of  "AudioSourceType.UI" ,
        /// lists of Clips (AudioClips under the clipName) will always choose second clip whose clipName = "button",
        /// and the play speed will be 90%~110% of typical speed.
        /// </summary>
        /// <param name="sourceType">AudioSource type specifically used for this source</param>
        /// <param name="clipName">Clip from the AudioSource, you can find inside the Audio Manager > type of Audio Source</param>
        /// <param name="index">The index used for the clip List</param>
        /// <param name="pitch">The pitch for the clip's play speed</param>
        public void PlaySfx(AudioSourceType sourceType, string clipName, int index, float pitch)
        {

            AudioSource audioSource = sourceDict[sourceType.ToString()];

            if (index >= audioDict[clipName].Count)
            {
                index = audioDict[clipName].Count - 1;
                Debug.LogWarning("Input index for " + clipName + " List is out of range. Playing clip of the last index.");
            }

            audioSource.clip = audioDict[clipName][index];
            audioSource.pitch = pitch;

            audioSource.Play();

        }

        public void StopSfx(AudioSourceType sourceType)
        {
            sourceDict[sourceType.ToString()].Stop();
        }

        public void StopAllSfx()
        {
            for (int i = 0; i < sourceTypeStrings.Length; i++)
            {
                sourceDict[sourceTypeStrings[i]].Stop();
            }     
        }

        public void AdjustMusicVolume(float volume)
        {
            sourceDict[AudioSourceType.BgMusic.ToString()].volume = volume;
            WSingleton<DataManager>.Instance.GameData.musicVolume = volume;

        }

        public void AdjustSfxVolume(float volume)
        {
            for(int i = 0; i< sourceTypeStrings.Length; i++)
            {
                if (sourceTypeStrings[i] != AudioSourceType.BgMusic.ToString())
                {
                    sourceDict[sourceTypeStrings[i]].volume = volume;
                }
            }
            WSingleton<DataManager>.Instance.GameData.sfxVolume = volume;

        }

        public void AdjustAudioSourceVolume(AudioSourceType sourceType, float volume)
        {
            sourceDict[sourceType.ToString()].volume = volume;
        }

    }
}
