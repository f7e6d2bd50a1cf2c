// Stand-in for DOTween: TweenerCore, the typed tweener that the path shortcuts return.
namespace DG.Tweening.Core
{
    /// <summary>A tweener of values of type T1 toward an end value held as T2, with options of type TPlugOptions.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal T2 endValue;
        internal TPlugOptions plugOptions;

        internal TweenerCore()
        {
        }
    }
}
