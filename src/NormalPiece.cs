/// <summary>
/// Plain piece that reports the Normal type, is never active and only runs the base per-frame
/// update.
/// </summary>
public class NormalPiece : PieceBase
{
    public override PazzleManager.SpecialPieceType SpecialPieceType
    {
        get { return PazzleManager.SpecialPieceType.Normal; }
    }

    public override bool IsDuringInvocation()
    {
        return false;
    }

    public void Update()
    {
        base.Update();
    }
}
