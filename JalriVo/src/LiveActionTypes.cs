namespace JalriVo {
    public enum ActionType {
        Fold,
        Check,
        Call,
        Bet,
        Raise
    }

    /// <summary>
    /// Declared in order of play, so by value Preflop &lt; Flop &lt; Turn &lt; River.
    /// </summary>
    public enum Street {
        Preflop,
        Flop,
        Turn,
        River
    }

    public interface ILiveAction {
        ILiveAction Clone();
    }

    public interface IVerifiableLiveAction : ILiveAction {
        void Verify();
    }
}
