// Stand-in for DOTween: the enums and the callback type that the scripts name.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>The easing curves the scripts use, plus OutQuad, the default of every tweener.</summary>
    public enum Ease
    {
        Linear,
        InSine,
        InOutSine,
        OutQuad,
        InCubic,
        OutCubic,
        InQuart,
        OutQuint,
        InOutQuint,
        InExpo,
        OutExpo,
        InCirc,
        InOutCirc,
        InBack,
        OutBack
    }

    public enum LoopType
    {
        /// <summary>Each loop starts again from the start value.</summary>
        Restart,
        /// <summary>Every other loop plays backwards (tweeners only; sequences always restart).</summary>
        Yoyo
    }

    public enum RotateMode
    {
        /// <summary>The shortest way to the end rotation.</summary>
        Fast,
        /// <summary>The Euler angles move by exactly the difference, so 360 is a full turn.</summary>
        FastBeyond360,
        /// <summary>The end value is a turn added around the object's own axes.</summary>
        LocalAxisAdd
    }

    public enum PathType
    {
        /// <summary>A smooth curve through every waypoint.</summary>
        CatmullRom
    }

    public enum PathMode
    {
        /// <summary>Only orients a target told to look along the path, which no script does.</summary>
        Full3D
    }
}
