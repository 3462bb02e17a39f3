/*
 * Validates a declaration XML string against the three salary declaration schemas found in the
 * program's folder (the application's base directory). Every schema event is collected in a
 * ValidationContext supplied by the caller. Each recorded error keeps its element name, line and
 * position. It also keeps the name of the enclosing person and the insurer reference of the
 * enclosing salary element, both found by walking up and down the tree. The handler set with
 * WhenHasErrors runs once after validation, and only if the context then holds errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.Schema;
using Commons;
using NLog;
using LogManager = NLog.LogManager;

namespace MIVORIO.BIZ.SwissDecXml.Validation
{
  //Quelle: https://github.com/swissdec/prototyping/blob/master/Java/XmlValidator/src/validator/Main.java
  public class SwissdecXmlValidator
  {
    private readonly XmlSchemaSet _schemas;
    private readonly ValidationContext _validationContext;
    private Action<List<IXmlError>> _errorHandler;

    /// <summary>
    /// XmlSchemaSet.Add reads each file here, so a missing or invalid xsd under
    /// SwissDecXml/Validation/xsd makes construction fail.
    /// </summary>
    public SwissdecXmlValidator(ValidationContext context)
    {
      _validationContext = context;
      var path = AppDomain.CurrentDomain.BaseDirectory;
      _schemas = new XmlSchemaSet();
      _schemas.Add("http://www.swissdec.ch/schema/sd/20130514/SalaryDeclarationServiceTypes", System.IO.Path.Combine(path, @"SwissDecXml/Validation/xsd/SalaryDeclarationServiceTypes.xsd"));
      _schemas.Add("http://www.swissdec.ch/schema/sd/20130514/SalaryDeclarationContainer", System.IO.Path.Combine(path, @"SwissDecXml/Validation/xsd/SalaryDeclarationContainer.xsd"));
      _schemas.Add("http://www.swissdec.ch/schema/sd/20130514/SalaryDeclaration", System.IO.Path.Combine(path, @"SwissDecXml/Validation/xsd/SalaryDeclaration.xsd"));
    }

    public SwissdecXmlValidator WhenHasErrors(Action<List<IXmlError>> errorHandler)
    {
      _errorHandler = errorHandler;
      return this;
    }

    /// <summary>
    /// The context comes from outside, so errors already in it also trigger the handler and are
    /// handed over with the schema errors. These may come from AddErrors or an earlier Validate
    /// call.
    /// </summary>
    public void Validate(string xml)
    {
      // SetLineInfo keeps line numbers on the nodes for XmlErrorData. Malformed XML throws here,
      // before any schema check.
      var doc = XDocument.Parse(xml, LoadOptions.SetLineInfo);
      // Passing true adds schema info to the tree while validating. Severity is not checked, so
      // warnings are recorded like errors.
      doc.Validate(_schemas, (s, e) =>
      {
        // Events raised for non-element senders, such as attributes, are dropped.
        if (!(s is XElement node))
        {
          return;
        }
        
        _validationContext.AddError(node, e);
      }, true);

      if (_validationContext.HasErrors())
      {
        // The handler gets the context's own list, not a copy.
        _errorHandler?.Invoke(_validationContext.GetErrors());
      }
    }

    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
  }

  public class ValidationContext
  {
    private readonly List<IXmlError> _errors = new List<IXmlError>();

    public void AddErrors(List<IXmlError> errors)
    {
      _errors.AddRange(errors);
    }

    public void AddError(XElement node, ValidationEventArgs args)
    {
      _errors.Add(new XmlErrorData(node, args));
    }

    public bool HasErrors()
    {
      return _errors.Count > 0;
    }

    public List<IXmlError> GetErrors()
    {
      return _errors;
    }
  }

  public class XmlErrorData : IXmlError
  {
    /// <summary>
    /// Line and position come from the event's exception, or 0 when there is none. Person and
    /// institution are filled only inside a DeclareSalary element.
    /// </summary>
    public XmlErrorData(XElement node, ValidationEventArgs args)
    {
      NodeName = node.Name.LocalName;
      LineNumber = args.Exception?.LineNumber ?? 0;
      LinePosition = args.Exception?.LinePosition ?? 0;
      Error = args.Message;
      var declareSalary =XmlNavigation.Root(node, "DeclareSalary");
      if (declareSalary == null)
      {
        return;
      }

      // FindUp checks the element itself first, then its ancestors. Missing names give empty
      // parts, e.g. "Muster, " with no first name.
      var person = XmlNavigation.FindUp(node, a => a.Name.LocalName == "Person");
      if (person != null)
      {
        var firstName = XmlNavigation.FindDown(person, a => a.Name.LocalName == "Firstname")?.Value;
        var lastName = XmlNavigation.FindDown(person, a => a.Name.LocalName == "Lastname")?.Value;
        Person = lastName + ", " + firstName;
      }

      var salary = XmlNavigation.FindUp(node, a => a.Name.LocalName.EndsWith("-Salary"));
      // The nearest element whose name ends in "-Salary" supplies the institutionIDRef attribute.
      InstitutionId = salary?.Attributes().SingleOrDefault(a => a.Name.LocalName == "institutionIDRef")?.Value;
    }

    public XmlErrorData(string nodeName, string error, string person = null,  string institutionId = null)
    {
      NodeName = nodeName;
      Error = error;
      Person = person;
      InstitutionId = institutionId;
    }

    public string NodeName { get; set; }

    public int LineNumber { get; set; }

    public int LinePosition { get; set; }
    public string Error { get; set; }

    public string Person { get; set; }

    public string InstitutionId { get; set; }

    public override string ToString()
    {
      return $"{nameof(NodeName)}:{NodeName}," +
             $"{nameof(LineNumber)}:{LineNumber} {nameof(LinePosition)}:{LinePosition} {nameof(Error)}:{Error}";
    }
  }

  /// <summary>
  /// All three helpers return null for a null node. FindDown searches the node and then its
  /// descendants in document order.
  /// </summary>
  public class XmlNavigation
  {
    public static XElement Root(XElement node, string rootName)
    {
      return node?.AncestorsAndSelf().FirstOrDefault(a => a.Name.LocalName == rootName);
    }
    public static XElement FindUp(XElement node, Func<XElement, bool> predicate)
    {
      return node?.AncestorsAndSelf().FirstOrDefault(predicate);
    }

    public static XElement FindDown(XElement node, Func<XElement, bool> predicate)
    {
      return node?.DescendantsAndSelf().FirstOrDefault(predicate);
    }
  }
}
