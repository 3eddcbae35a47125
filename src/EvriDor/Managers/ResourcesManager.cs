/*
 * Loads assets by path from Unity's Resources folders, each method adding a fixed folder prefix to
 * the given name. Most methods return the loaded asset itself, not a scene instance, so callers
 * such as GlobalManager and SoundManager call Instantiate on the result. A missing asset makes
 * Resources.Load return null.
 */
using UnityEngine;
using EvriDor.Managers;
using EvriDor.Modules;

namespace EvriDor.Managers
{
    public class ResourcesManager : WSingleton<ResourcesManager>
    {

        #region Stacking Up 

        private GameObject mainUI;
        private GameObject contain;

        public GameObject UIGO;

        //-----main--------
        public GameObject mainUIGO;
        public GameObject levelUIGO;
        public GameObject levelItemsGO;
        public GameObject scorePointGO;
        public GameObject failUIGO;
        public GameObject winUIGO;
        public GameObject pauseUIGO;
        public GameObject skinTipsGO;
        public GameObject skinUIGO;
        public GameObject rankUIGO;

        public AudioSource mainBGMusic;

        #endregion


        private ResourcesManager() { }




        public override void OnSingletonInit()
        {
            base.OnSingletonInit();
            
        }

        public GameObject CreateGameObject(string objName)
        {
            // The prefab asset is returned uninstantiated.
            return Resources.Load<GameObject>("Prefabs/" + objName);
        }

        public GameObject CreateCamera(GameController.GamePlayMode mode)
        {
            // Only the StackingUp mode has a camera. Any other mode logs a warning and returns
            // null.
            if (mode == GameController.GamePlayMode.StackingUp)
            {
                return Resources.Load<GameObject>("Prefabs/Camera/" + "CameraHolder");
               
            }

            Debug.LogWarning("Can't find existed GamePlayMode. Won't create camera!");
            return null;
        }

        public Sprite CreateSpriteObj(string spriteName)
        {
            return Resources.Load<Sprite>("Icons/" + spriteName);
        }

        public GameObject CreateUI(string UIName, GameController.GamePlayMode mode)
        {

            if (mode == GameController.GamePlayMode.StackingUp)
            {
                // UI prefabs exist only for StackingUp. Other modes get null, which the caller
                // must handle before instantiating.
                return Resources.Load<GameObject>("Prefabs/UI/" + UIName);
            }

            Debug.LogWarning("Can't find existed GamePlayMode. Won't create UI!");
            return null;
           
        }

        public Texture CreateTextureObj(string textureName)
        {
            return Resources.Load<Texture>("Icons/" + textureName);
        }

        public AudioClip[] GetAudioClips()
        {           
            // Every clip under "Audios/" is returned in one array. SoundManager groups these clips
            // by name.
            return Resources.LoadAll<AudioClip>("Audios/");
        }

        public Material GetMaterial(string matName)
        {         
            return Resources.Load<Material>("Materials/"+matName);
        }

        public Material[] GetBgRelatedMaterial(string bgName)
        {
            return Resources.LoadAll<Material>("Materials/"+bgName+"/");
        }

        public GameObject CreateBgParticle(string parName)
        {
            return Resources.Load<GameObject>("Particales/" + parName);
        }

        public ParticleSystem CreateParticleSystem(string name)
        {
           // GetComponent is called directly on the load result, so the prefab must exist and must
           // carry a ParticleSystem.
           var par= Resources.Load<GameObject>("Particales/" + name).GetComponent<ParticleSystem>();
            return par;
        }

        public Material GetBallEffMat(string name)
        {
            // The name is appended to a fixed material path prefix.
            return Resources.Load<Material>("Textures/eff_tex/Materials/baikuai_tuowei_"+name);
        }

    }
}
