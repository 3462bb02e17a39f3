/*
 * Turns a model built from the config into one indented XML string per account. BuildModel creates
 * an IsoXmlModel and must run before Process. Process walks each model entry, gives every
 * sub-entry a shared writer, and stores the finished text keyed by account number. GetXmls hands
 * out that same dictionary. Elapsed times are logged in whole seconds.
 */
using Commons.Exceptions;
using Payroll.Serializers;
using Payroll.Serializers.API;
using Payroll.Serializers.Xml;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Xml;
using NLog;

namespace MIVORIO.BIZ.ISO20022;
/// <summary>
/// 1. Build the model
/// 2. Process the model as you please
/// </summary>
public class Iso20022XmlProcessor : IProcessor
{
    private static readonly ILogger logger = LogManager.GetCurrentClassLogger();

    public delegate void ProgressValue();
    public event ProgressValue? ProgressChanged;

    protected readonly IIsoModelConfig _config;
    private IsoXmlModel? _isoXmlModel;
    /// <summary>
    /// Keyed by AccountNr. Add throws ArgumentException if two model keys share an account number,
    /// or if Process runs a second time on the same instance, because nothing clears the
    /// dictionary.
    /// </summary>
    private readonly IDictionary<string, string> _xmlList = new Dictionary<string, string>();

    internal Iso20022XmlProcessor(IIsoModelConfig config)
    {
        _config = config;
    }

    /// <summary>
    /// Always throws, because writers are only handed out to entries inside Process.
    /// </summary>
    public Iso20022XmlProcessor XmlTextWriter(XmlTextWriter w)
    {
        throw new ShouldNotHappenException("XmlTextWriter should not be calles explicitely");
    }


    public int BuildModel()
    {
        logger.Debug("Start building model..");
        Stopwatch buildModel = new Stopwatch();
        buildModel.Start();

        // Calling BuildModel again replaces the model, but XML already produced by Process stays
        // in _xmlList.
        _isoXmlModel = new IsoXmlModel(_config);

        // Integer division truncates, so 1999 ms logs as 1 s and anything under 1000 ms logs as 0
        // s.
        buildModel.Stop(); logger.Debug($"==> Model created in {buildModel.ElapsedMilliseconds / 1000} s <==");

        logger.Debug("Finished building model..");
        return _isoXmlModel.Count();
    }

    public void Process()
    {
        logger.Debug("Start processing model..");
        if (_isoXmlModel == null)
            throw new Exception("BuildModel() should be called before Process()");
            
        Stopwatch xmlGenerationTime = new Stopwatch();
        xmlGenerationTime.Start();

        // Raised once before any document is written, not once per entry, and skipped when nobody
        // has subscribed.
        ProgressChanged?.Invoke();

        xmlGenerationTime.Restart();

        foreach (var kv in _isoXmlModel.GetEntries())
        {
            var sb = new StringBuilder();
            // A fresh builder and writer for each entry keep each account's output a separate
            // document.
            var w = new XmlTextWriter(new StringWriterWithEncoding(sb, Encoding.UTF8)) { Formatting = Formatting.Indented };
            w.WriteStartDocument();

            logger.Debug("Start processing document..");
            foreach (var subEntry in kv.Value.GetList())
            {
                // The cast throws InvalidCastException for a sub-entry not derived from
                // XMLEntryBase. Each entry gets the writer before its Process call, so entries
                // land in list order within one document.
                XMLEntryBase entryMode = (XMLEntryBase)subEntry;
                entryMode.XmlTextWriter(w);
                entryMode.Process();
            }
            w.WriteEndDocument();

            // Flushing and closing before sb is read ensures no buffered output is missing from
            // the stored string.
            w.Flush();
            w.Close();

            _xmlList.Add(kv.Key.AccountNr, sb.ToString());
            logger.Debug("Model successfully processed");
        }

        xmlGenerationTime.Stop(); logger.Debug($"==> XML generated in {xmlGenerationTime.ElapsedMilliseconds / 1000} s <==");
    }

    /// <summary>
    /// Returns the internal dictionary itself, not a copy. It is empty until Process runs.
    /// </summary>
    public IDictionary<string, string> GetXmls()
    {
        return _xmlList;
    }
}
