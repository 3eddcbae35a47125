/*
 * Three enums naming one block type, two particle effects and one UI text.
 */
namespace StackingUp
{
    //对象池中的层块、特效、UI对象名
    public enum StackType
    {
        Stack_Base
    }

    public enum ParticleType
    {
        MatchEffect,
        ComboEffect
    }

    public enum UIObjectType
    {
        AddScoreText
    }
}
