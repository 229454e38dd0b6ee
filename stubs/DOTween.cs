// Stand-in for DOTween, the tweening library that KillDoTweens names. The project calls none of
// its members, so it leaves out all of them.
namespace DG.Tweening
{
}
