// Stand-in for DOTween (DG.Tweening): MainMenuManager names the namespace and uses none of its members.
namespace DG.Tweening
{
	class Namespace { }
}
