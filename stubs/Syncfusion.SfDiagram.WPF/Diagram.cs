// Stand-in for Syncfusion.SfDiagram.WPF (Syncfusion.UI.Xaml.Diagram): the diagram as a plain Control that keeps its
// nodes, connectors, swimlanes and settings (nothing is drawn), the BPMN node/connector view models as plain objects,
// and Save/Load writing the view models with a DataContractSerializer.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Syncfusion.UI.Xaml.Diagram.Controls;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.UI.Xaml.Diagram")]

namespace Syncfusion.UI.Xaml.Diagram
{
    [Flags] public enum SelectorConstraints { None = 0, EndThumb = 1, All = -1 }
    [Flags] public enum ResizerConstraints { None = 0, ShowOnDemand = 1 }
    [Flags] public enum GraphConstraints { None = 0, DragOut = 1, Default = 2 }
    [Flags] public enum AnnotationConstraints { None = 0 }
    public enum NodeChangedInteractionState { Dragging }

    public interface IGraphInfo
    {
        event EventHandler<ChangeEventArgs<object, ConnectorChangedEventArgs>> ConnectorEditing;
        event EventHandler<ItemDropEventArgs> DragEnter;
        event EventHandler<ChangeEventArgs<object, NodeChangedEventArgs>> NodeChangedEvent;
        event EventHandler<ItemAddedEventArgs> ItemAdded;
        event EventHandler<ItemDropEventArgs> ItemDropEvent;
        event EventHandler<DiagramEventArgs> ItemSelectedEvent;
        event EventHandler<DiagramEventArgs> ItemUnSelectedEvent;
        event EventHandler<DiagramEventArgs> ItemDoubleTappedEvent;
        event EventHandler<MenuOpeningEventArgs> MenuOpening;
        IGraphCommands Commands { get; }
    }

    public interface IGraphCommands
    {
        ICommand Zoom { get; }
    }

    public interface INodeInfo
    {
        IEnumerable<object> InNeighbors { get; }
        IEnumerable<object> OutNeighbors { get; }
    }

    public class DiagramEventArgs : EventArgs
    {
        public object Item { get; set; }
        public object OriginalSource { get; set; }
    }
    public class ChangeEventArgs<TItem, TValue> : DiagramEventArgs
    {
        public bool Cancel { get; set; }
        public TValue InitialValue { get; set; }
        public TValue NewValue { get; set; }
        public TValue OldValue { get; set; }
    }
    public class NodeChangedEventArgs
    {
        public NodeChangedInteractionState InteractionState { get; set; }
        public double OffsetX { get; set; }
        public double OffsetY { get; set; }
    }
    public class ConnectorChangedEventArgs { }
    public class ItemAddedEventArgs : DiagramEventArgs { }
    public class ItemDropEventArgs : DiagramEventArgs
    {
        public object Source { get; set; }
    }
    public class MenuOpeningEventArgs : DiagramEventArgs
    {
        public bool Cancel { get; set; }
    }

    public enum ZoomCommand { ZoomToFactor }
    public class ZoomPositionParameter
    {
        public ZoomCommand ZoomCommand { get; set; }
        public double ZoomTo { get; set; }
    }

    public class PageSettings
    {
        public double PageWidth { get; set; }
        public double PageHeight { get; set; }
        public bool MultiplePage { get; set; }
    }

    /// <summary>Diagram: a plain Control keeping its collections and settings; Save/Load write and read the view models.</summary>
    [ContentProperty(nameof(Nodes))]
    public class SfDiagram : Control, IGraphInfo, IGraphCommands
    {
        public SfDiagram()
        {
            Zoom = new ZoomCommandHandler(this);
            Nodes = new NodeCollection();
        }

        private IEnumerable nodes;

        /// <summary>The nodes; each node added is told its diagram, so that it can find its neighbours through the connectors.</summary>
        public IEnumerable Nodes
        {
            get => nodes;
            set
            {
                nodes = value;
                if (value is INotifyCollectionChanged changes)
                    changes.CollectionChanged += (s, e) => { if (ReferenceEquals(nodes, s)) Adopt(e.NewItems); };
                Adopt(value);
            }
        }

        private void Adopt(IEnumerable items)
        {
            foreach (var n in items?.OfType<NodeViewModel>() ?? Enumerable.Empty<NodeViewModel>()) n.Diagram = this;
        }
        public IEnumerable Connectors { get; set; } = new ConnectorCollection();
        public IEnumerable Swimlanes { get; set; } = new SwimlaneCollection();
        public IEnumerable Groups { get; set; } = new GroupCollection();
        public object SelectedItems { get; set; } = new SelectorViewModel();
        public PageSettings PageSettings { get; set; } = new PageSettings();
        public GraphConstraints Constraints { get; set; } = GraphConstraints.Default;
        public ResizerConstraints ResizerConstraints { get; set; }
        public Func<IEnumerable<Type>> KnownTypes { get; set; }
        public object Info => this;
        public IGraphCommands Commands => this;
        public ICommand Zoom { get; }

        public event EventHandler<ChangeEventArgs<object, ConnectorChangedEventArgs>> ConnectorEditing;
        public new event EventHandler<ItemDropEventArgs> DragEnter;
        public event EventHandler<ChangeEventArgs<object, NodeChangedEventArgs>> NodeChangedEvent;
        public event EventHandler<ItemAddedEventArgs> ItemAdded;
        public event EventHandler<ItemDropEventArgs> ItemDropEvent;
        public event EventHandler<DiagramEventArgs> ItemSelectedEvent;
        public event EventHandler<DiagramEventArgs> ItemUnSelectedEvent;
        public event EventHandler<DiagramEventArgs> ItemDoubleTappedEvent;
        public event EventHandler<MenuOpeningEventArgs> MenuOpening;

        /// <summary>Writes the nodes, connectors and swimlanes (with their Keys, typed by KnownTypes) to the stream.</summary>
        public void Save(Stream stream)
        {
            var data = new DiagramData
            {
                Nodes = Nodes?.Cast<object>().ToList(),
                Connectors = Connectors?.Cast<object>().ToList(),
                Swimlanes = Swimlanes?.Cast<object>().ToList()
            };
            Serializer().WriteObject(stream, data);
        }

        /// <summary>Reads what Save wrote back into the diagram's collections.</summary>
        public void Load(Stream stream)
        {
            var data = (DiagramData)Serializer().ReadObject(stream);
            Fill(Nodes as IList, data.Nodes);
            Fill(Connectors as IList, data.Connectors);
            Fill(Swimlanes as IList, data.Swimlanes);
        }

        private static void Fill(IList target, List<object> items)
        {
            if (target == null) return;
            target.Clear();
            foreach (var i in items ?? new List<object>()) target.Add(i);
        }

        private DataContractSerializer Serializer() => new DataContractSerializer(typeof(DiagramData), new DataContractSerializerSettings
        {
            KnownTypes = new[] { typeof(NodeViewModel), typeof(BpmnNodeViewModel), typeof(ConnectorViewModel), typeof(SwimlaneViewModel),
                typeof(LaneViewModel), typeof(SwimlaneHeaderViewModel), typeof(AnnotationEditorViewModel), typeof(List<object>) }.Concat(KnownTypes?.Invoke() ?? Enumerable.Empty<Type>()),
            PreserveObjectReferences = true
        });

        [DataContract]
        internal sealed class DiagramData
        {
            [DataMember] public List<object> Nodes { get; set; }
            [DataMember] public List<object> Connectors { get; set; }
            [DataMember] public List<object> Swimlanes { get; set; }
        }

        private sealed class ZoomCommandHandler : ICommand
        {
            private readonly SfDiagram diagram;
            public ZoomCommandHandler(SfDiagram d) { diagram = d; }
            public event EventHandler CanExecuteChanged { add { } remove { } }
            public bool CanExecute(object parameter) => true;
            public void Execute(object parameter)
            {
                if (parameter is ZoomPositionParameter { ZoomCommand: ZoomCommand.ZoomToFactor } p) diagram.LayoutTransform = new System.Windows.Media.ScaleTransform(p.ZoomTo, p.ZoomTo);
            }
        }
    }

    public class NodeCollection : ObservableCollection<NodeViewModel> { }
    public class ConnectorCollection : ObservableCollection<ConnectorViewModel> { }
    public class SwimlaneCollection : ObservableCollection<SwimlaneViewModel> { }
    public class GroupCollection : ObservableCollection<NodeViewModel> { }

    /// <summary>Node: a plain object with its position, size, content and the program's Key.</summary>
    [DataContract(IsReference = true)]
    public class NodeViewModel : INodeInfo
    {
        [DataMember] public object Key { get; set; }
        [DataMember] public string ID { get; set; }
        [DataMember] public double OffsetX { get; set; }
        [DataMember] public double OffsetY { get; set; }
        [DataMember] public double UnitWidth { get; set; }
        [DataMember] public double UnitHeight { get; set; }
        [DataMember] public object Content { get; set; }
        [DataMember] public object Annotations { get; set; }
        public Style ShapeStyle { get; set; }
        public object Shape { get; set; }
        public bool IsSelected { get; set; }
        public ResizerConstraints Constraints { get; set; }
        public object Info => this;
        internal SfDiagram Diagram { get; set; }
        private IEnumerable<ConnectorViewModel> Links => Diagram?.Connectors?.OfType<ConnectorViewModel>() ?? Enumerable.Empty<ConnectorViewModel>();
        public IEnumerable<object> InNeighbors => Links.Where(c => c.TargetNode == this && c.SourceNode != null).Select(c => c.SourceNode).ToList();
        public IEnumerable<object> OutNeighbors => Links.Where(c => c.SourceNode == this && c.TargetNode != null).Select(c => c.TargetNode).ToList();
    }

    [DataContract(IsReference = true)]
    public class BpmnNodeViewModel : NodeViewModel
    {
        [DataMember] public BpmnShapeType Type { get; set; }
        [DataMember] public ActivityType ActivityType { get; set; }
        [DataMember] public TaskType TaskType { get; set; }
        [DataMember] public GatewayType GatewayType { get; set; }
        [DataMember] public EventType EventType { get; set; }
    }

    [DataContract(IsReference = true)]
    public class ConnectorViewModel
    {
        [DataMember] public object Key { get; set; }
        [DataMember] public object SourceNode { get; set; }
        [DataMember] public object TargetNode { get; set; }
        [DataMember] public object Annotations { get; set; }
        public Style ConnectorGeometryStyle { get; set; }
        public Style TargetDecoratorStyle { get; set; }
    }

    [DataContract(IsReference = true)]
    public class SwimlaneViewModel : NodeViewModel
    {
        [DataMember] public object Lanes { get; set; } = new ObservableCollection<LaneViewModel>();
        [DataMember] public object Header { get; set; }
    }

    [DataContract(IsReference = true)]
    public class LaneViewModel : NodeViewModel
    {
        [DataMember] public object Header { get; set; }
    }

    [DataContract(IsReference = true)]
    public class SwimlaneHeaderViewModel : NodeViewModel
    {
        [DataMember] public object Annotation { get; set; }
    }

    [DataContract(IsReference = true)]
    public class AnnotationEditorViewModel
    {
        [DataMember] public object Content { get; set; }
        [DataMember] public double RotateAngle { get; set; }
        public AnnotationConstraints Constraints { get; set; }
    }

    public class SelectorViewModel
    {
        public object Nodes { get; set; } = new ObservableCollection<object>();
        public object Connectors { get; set; } = new ObservableCollection<object>();
        public object Lanes { get; set; } = new ObservableCollection<object>();
        public SelectorConstraints SelectorConstraints { get; set; } = SelectorConstraints.All;
    }
}

namespace Syncfusion.UI.Xaml.Diagram.Stencil
{
    /// <summary>Palette of shapes to drag onto a diagram: here a plain ItemsControl.</summary>
    public class Stencil : ItemsControl { }
}

namespace Syncfusion.UI.Xaml.Diagram.Controls
{
    public enum BpmnShapeType { Activity, Event, Gateway, TextAnnotation }
    public enum TaskType { None, Default, Service, ServiceTask, Send, Manual, BusinessRule, User, Script }
    public enum GatewayType { None, Exclusive, Inclusive, Parallel }
    public enum EventType { Start, End }
    public enum ActivityType { None, Task }
}
