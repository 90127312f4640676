/*
 * Window showing a PerformanceMonitor supplied by the caller. Its setter raises PropertyChanged so
 * bindings on it refresh when the monitor is replaced.
 */
using Syncfusion.Windows.Shared;
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for JanelaPerformance.xaml
    /// </summary>
    public partial class JanelaPerformance : ChromelessWindow, INotifyPropertyChanged
    {
        private PerformanceMonitor _performanceMonitor;

        public PerformanceMonitor PerformanceMonitor
        {
            get { return _performanceMonitor; }
            set
            {
                _performanceMonitor = value;
                NotifyPropertyChanged("PerformanceMonitor");
            }
        }

        public void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Leaves PerformanceMonitor null until it is set.
        /// </summary>
        public JanelaPerformance()
        {
            InitializeComponent();
        }

        public JanelaPerformance(PerformanceMonitor performanceMonitor)
        {
            InitializeComponent();
            this.PerformanceMonitor = performanceMonitor;
            // Top is the primary screen's height, so the window's top edge starts at the bottom of
            // the primary screen, on its left side.
            Top = SystemParameters.PrimaryScreenHeight;
            Left = 0;
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
