/*
 * RectCell: taking an actor off the cell and the board (a killed actor - suffocated,
 * attacked, sacrificed - goes through HandleKilledActor; one that settles is just removed).
 */
public partial class RectCell
{
    public void DestroyActor(Actor actor, bool killed = true, ActorType attackerType = ActorType.None)
    {
        RemoveActor(actor);
        Board.Instance.actorsOnBoard.Remove(actor);
        actor.dying = true;
        if (killed)
            HandleKilledActor(actor.type, actor.hp, attackerType);
        actor.gameObject.DestroySelf();
        Player.Instance.UpdateResourceDisplay();
    }
}
