/*
 * Holds fixed integer image indexes for tree nodes and list items, one constant per use, so
 * callers refer to names instead of raw numbers. Each node's selected index equals its normal
 * index, so selecting a node does not change its image.
 */
namespace Obnevio.QuickFields.Agent.Nodes
{
    public static class NodeImages
    {
        public const int RootNodeIndex = 0;
        public const int RootNodeSelectedIndex = 0;
        /// <summary>
        /// This has the same value, 5, as ResultsNodeIndex.
        /// </summary>
        public const int NoImageIndex = 5;

        public const int ServerNodeIndex = 1;
        public const int ServerNodeSelectedIndex = 1;

        public const int CurrentActivityNodeIndex = 2;
        public const int CurrentActivityNodeSelectedIndex = 2;

        public const int SchedulesNodeIndex = 3;
        public const int SchedulesNodeSelectedIndex = 3;

        public const int SessionReferencesNodeIndex = 4;
        public const int SessionReferencesNodeSelectedIndex = 4;

        public const int ResultsNodeIndex = 5;
        public const int ResultsNodeSelectedIndex = 5;

        public const int LogsNodeIndex = 6;
        public const int LogsNodeSelectedIndex = 6;

        public const int SettingsNodeIndex = 7;
        public const int SettingsNodeSelectedIndex = 7;

        /// <summary>
        /// Item images have no selected variant and take the next two indexes after the node pairs.
        /// </summary>
        public const int SessionReferenceItem = 8;
        public const int ScheduleTaskItem = 9;
    }
}
