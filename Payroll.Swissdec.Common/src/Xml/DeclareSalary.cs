/*
 * The request that carries a salary declaration: its context (sender, company, language, test flag), the job
 * with the insurers and offices it is addressed to, an optional substitution of an earlier declaration and the
 * declaration itself (written in the container namespace).
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Obbenix.Payroll.Swissdec.Xml
{
    /// <summary>
    /// Root element DeclareSalary in the ServiceTypes namespace; its four properties become child
    /// elements in the order declared, and XmlSerializer leaves out any that is null, so a
    /// declaration without a predecessor simply leaves Substitution unset.
    /// </summary>
    [XmlRoot("DeclareSalary", Namespace = SalaryDeclarationNamespaces.ServiceTypes)]
    [XmlType(Namespace = SalaryDeclarationNamespaces.ServiceTypes)]
    public class DeclareSalary
    {
        public RequestContext RequestContext { get; set; }

        public Job Job { get; set; }

        public Substitution Substitution { get; set; }

        /// <summary>
        /// Only this child is written in the Container namespace; its siblings take the
        /// ServiceTypes namespace from the class's XmlType.
        /// </summary>
        [XmlElement("SalaryDeclaration", Namespace = SalaryDeclarationNamespaces.Container)]
        public SalaryDeclaration SalaryDeclaration { get; set; }
    }

    /// <summary>
    /// TransmissionDate, RequestID and MonitoringID are written exactly as the caller formatted
    /// them, and each is left out when null. LanguageCode is a non-nullable enum, so it is always
    /// written; an unset context sends "de", the code of GERMAN (0).
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.ServiceTypes)]
    public class RequestContext
    {
        public UserAgent UserAgent { get; set; }

        public CompanyName CompanyName { get; set; }

        public string TransmissionDate { get; set; }

        public string RequestID { get; set; }

        public LanguageCode LanguageCode { get; set; }

        /// <summary>
        /// TestCase has no members: a non-null instance writes an empty TestCase element and null
        /// writes nothing, so the element's presence alone carries the test flag.
        /// </summary>
        public TestCase TestCase { get; set; }

        public string MonitoringID { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.ServiceTypes)]
    public class UserAgent
    {
        public string Producer { get; set; }

        public string Name { get; set; }

        public string Version { get; set; }

        public string Certificate { get; set; }

        public string ELMSalaryStandardVersion { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.ServiceTypes)]
    public class TestCase
    {
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.ServiceTypes)]
    public class Job
    {
        public Addressees Addressees { get; set; }

        public string EndUserNotification { get; set; }
    }

    /// <summary>
    /// Each set is written as repeated elements named by its XmlElement, with no wrapper element,
    /// and a null set writes none. HashSet keeps no insertion order, so the order of elements
    /// within one group is not fixed. Addressee does not override Equals, so two instances with the
    /// same institutionIDRef both stay in a set.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.ServiceTypes)]
    public class Addressees
    {
        [XmlElement("AHV-AVS")]
        public HashSet<AHV_AVS> AHV_AVS { get; set; }

        [XmlElement("FAK-CAF")]
        public HashSet<FAK_CAF> FAK_CAF { get; set; }

        [XmlElement("KTG-AMC")]
        public HashSet<KTG_AMC> KTG_AMC { get; set; }

        [XmlElement("UVG-LAA")]
        public HashSet<UVG_LAA> UVG_LAA { get; set; }

        [XmlElement("UVGZ-LAAC")]
        public HashSet<UVGZ_LAAC> UVGZ_LAAC { get; set; }

        [XmlElement("TaxAtSource")]
        public HashSet<TaxAtSource> TaxAtSource { get; set; }

        public Controls Statistic { get; set; }

        public Tax Tax { get; set; }
    }

    /// <summary>
    /// InstitutionIDRef becomes the institutionIDRef attribute of the addressee element.
    /// ProcessByDistributor is a plain bool and is always written, as "false" when unset.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.ServiceTypes)]
    public class Addressee
    {
        [XmlAttribute("institutionIDRef")]
        public string InstitutionIDRef { get; set; }

        public bool ProcessByDistributor { get; set; }
    }

    /// <summary>
    /// The six subclasses add no members beyond Addressee; each set in Addressees holds one of
    /// them.
    /// </summary>
    [XmlType(Namespace = SalaryDeclarationNamespaces.ServiceTypes)]
    public class AHV_AVS : Addressee
    {
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.ServiceTypes)]
    public class FAK_CAF : Addressee
    {
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.ServiceTypes)]
    public class KTG_AMC : Addressee
    {
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.ServiceTypes)]
    public class UVG_LAA : Addressee
    {
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.ServiceTypes)]
    public class UVGZ_LAAC : Addressee
    {
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.ServiceTypes)]
    public class TaxAtSource : Addressee
    {
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.ServiceTypes)]
    public class Controls
    {
        public bool ProcessByDistributor { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.ServiceTypes)]
    public class Tax
    {
        public bool ProcessByDistributor { get; set; }
    }

    [XmlType(Namespace = SalaryDeclarationNamespaces.ServiceTypes)]
    public class Substitution
    {
        public string PredecessorDeclarationIDWithAcceptedState { get; set; }
    }
}
