// Plain stand-in for NGUI's AnimationOrTween namespace: the Trigger enum, which names the event a
// component reacts to (BtnSound plays its clip only for OnClick).
namespace AnimationOrTween
{
    public enum Trigger
    {
        OnClick,
        OnHover
    }
}
