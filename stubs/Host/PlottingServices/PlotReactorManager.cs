// Plain stand-in for the CAD host's plot reactor manager (the host is not rebuilt here).
using System;

namespace Autodesk.AutoCAD.PlottingServices
{
    /// <summary>
    /// The kind of plot.
    /// </summary>
    public enum PlotType
    {
        /// <summary>A plot to a device or file.</summary>
        Plot,
        /// <summary>A plot preview.</summary>
        Preview
    }

    /// <summary>
    /// Handles the start of a plot.
    /// </summary>
    public delegate void BeginPlotEventHandler(object sender, BeginPlotEventArgs e);

    /// <summary>
    /// Handles the end of a plot.
    /// </summary>
    public delegate void EndPlotEventHandler(object sender, EndPlotEventArgs e);

    /// <summary>
    /// The kind of plot starting.
    /// </summary>
    public class BeginPlotEventArgs : EventArgs
    {
        internal BeginPlotEventArgs(PlotType plotType)
        {
            PlotType = plotType;
        }

        /// <summary>
        /// The kind of plot.
        /// </summary>
        public PlotType PlotType { get; private set; }
    }

    /// <summary>
    /// The end of a plot.
    /// </summary>
    public class EndPlotEventArgs : EventArgs
    {
    }

    /// <summary>
    /// The host's plot events.
    /// </summary>
    public class PlotReactorManager
    {
        /// <summary>
        /// Raised when a plot starts.
        /// </summary>
        public event BeginPlotEventHandler BeginPlot;

        /// <summary>
        /// Raised when a plot ends.
        /// </summary>
        public event EndPlotEventHandler EndPlot;
    }
}
