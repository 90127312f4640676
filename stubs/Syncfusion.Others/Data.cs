// Stand-in for Syncfusion.Data.WPF (Syncfusion.Data): the grid's group and record entries, and the ForEach extension.
namespace Syncfusion.Data
{
    public class NodeEntry
    {
        public int Level { get; set; }
        public virtual bool IsGroups => false;
    }

    public class RecordEntry : NodeEntry
    {
        public RecordEntry(object data) { Data = data; }
        public object Data { get; }
    }

    public class Group : NodeEntry
    {
        public object Key { get; set; }
        public override bool IsGroups => true;
        public bool IsExpanded { get; set; } = true;
        public List<Group> Groups { get; set; }
        public System.Collections.IEnumerable Source { get; set; }
        public List<RecordEntry> Records { get; } = new List<RecordEntry>();
        public List<NodeEntry> DisplayElements { get; } = new List<NodeEntry>();
    }
}

namespace Syncfusion.Data.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>Runs the action on each item, in order.</summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source) action(item);
        }
    }
}
