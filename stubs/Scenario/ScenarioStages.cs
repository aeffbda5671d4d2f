// Stand-in for the scenario engine's ScenarioStages: the shared draw-stage flag and the name of the event raised when a scenario ends.
public static class ScenarioStages {
    public static class Stage_Draw {
        /// <summary>
        /// When true, the draw stage picks a random paint color.
        /// </summary>
        public static bool trigger_random_color;
    }

    public static class Stage_End {
        /// <summary>
        /// The Messenger event (no arguments) raised when a scenario ends.
        /// </summary>
        public static readonly string EventName = "ScenarioStages.Stage_End";
    }
}
