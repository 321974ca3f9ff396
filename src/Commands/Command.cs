namespace Commands
{
    /// <summary>
    /// Azione di una creatura nel suo turno.
    /// </summary>
    public abstract class Command
    {
        public abstract void Execute();
    }

    /// <summary>
    /// Sposta una creatura su una casella, se è ancora libera.
    /// </summary>
    public class MoveCommand : Command
    {
        private readonly Creature creature;
        private readonly Tile tile;

        public MoveCommand(Creature creature, Tile tile)
        {
            this.creature = creature;
            this.tile = tile;
        }

        public override void Execute()
        {
            if (tile.Creature != null)
            {
                return;
            }
            GameManager.Instance.Map.GetTile(creature.X, creature.Y).Creature = null;
            tile.Creature = creature;
            creature.SetPosition(tile.X, tile.Y);
        }
    }

    /// <summary>
    /// Attacco di una creatura a un'altra.
    /// </summary>
    public class AttackCommand : Command
    {
        private readonly Creature attacker;
        private readonly Creature target;

        public AttackCommand(Creature attacker, Creature target)
        {
            this.attacker = attacker;
            this.target = target;
        }

        public override void Execute()
        {
            target.Damage(attacker.Attack);
        }
    }
}
