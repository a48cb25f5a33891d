namespace ZenreVex
{
    /// <summary>
    /// The draws a player's hole cards have with the board.
    /// </summary>
    public class DrawEvaluationResult
    {
        public bool FlushDraw;
        public bool Backdoor;
        public bool AhighInFDro;
        public bool StraightDraw;
        public bool Gutshot;
        public int GutshotOut;
    }

    public interface IDrawEvaluate
    {
        DrawEvaluationResult Evaluate();
    }
}
