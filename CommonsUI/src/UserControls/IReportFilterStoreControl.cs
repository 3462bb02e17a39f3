/*
 * Holds the state of a report filter store control: stored input names, the current parameters and
 * an optional report type. Its four init, load, save and delete handlers are settable delegate
 * properties rather than events, and each receives ReportFilterEventArgs wrapped in
 * GenericEventArgs.
 */
using Commons;
using System;
using System.Collections.Generic;

namespace CommonsUI.UserControls
{
    public interface IReportFilterStoreControl
    {
        List<string> StoredReportInput { get; set; }
        IStoreableParams ReportParams { get; set; }
        ReportDataType? ReportType { get; set; }
        EventHandler<GenericEventArgs<ReportFilterEventArgs>> InitEventHandler { get; set; }
        EventHandler<GenericEventArgs<ReportFilterEventArgs>> LoadEventHandler { get; set; }
        EventHandler<GenericEventArgs<ReportFilterEventArgs>> SaveEventHandler { get; set; }
        EventHandler<GenericEventArgs<ReportFilterEventArgs>> DeleteEventHandler { get; set; }
    }
}
