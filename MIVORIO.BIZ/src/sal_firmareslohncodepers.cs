/*
 * Persists a second wage code label record with the same layout as sal_firmareslohncode and the
 * same FirmareslohncodeKey, as a separate XPO persistent class. Labels and audit strings are
 * passed through SecureTrim on read and stored raw on write. SetPropertyValue infers its type
 * argument from the backing field.
 */
using System;
using DevExpress.Xpo;
using Commons;
using Commons.API.i18n;

namespace MIVORIO.BIZ
{
public class sal_firmareslohncodepers : XPLiteObject, I18nBezeichnung
{
    /// <summary>
    /// Reuses FirmareslohncodeKey, so a row here and a row in sal_firmareslohncode can carry
    /// identical key values; Key(false) leaves key assignment to the caller.
    /// </summary>
    [Key(false)]
    [Persistent()]
    public FirmareslohncodeKey key;

    private string _bezeichnung0;
    private string _bezeichnung1;
    private string _bezeichnung2;
    private string _bezeichnung3;

    /// <summary>
    /// The nullable dates start as null, and the setters accept null like any other value.
    /// </summary>
    private DateTime? ffromdate;
    private DateTime? ftodate;
    private DateTime? finsertdate;
    private string finsertuser;
    private string finsertmachine;

    /// <summary>
    /// Declared as varchar(50) in the database; callers see the getter's SecureTrim result, not the
    /// raw field.
    /// </summary>
    [DbType("varchar(50)")]
    public string Bezeichnung0
    {
        get
        {
            return _bezeichnung0.SecureTrim();
        }
        set
        {
            SetPropertyValue("Bezeichnung0", ref _bezeichnung0, value);
        }
    }
    [DbType("varchar(50)")]
    public string Bezeichnung1
    {
        get
        {
            return _bezeichnung1.SecureTrim();
        }
        set
        {
            SetPropertyValue("Bezeichnung1", ref _bezeichnung1, value);
        }
    }
    [DbType("varchar(50)")]
    public string Bezeichnung2
    {
        get
        {
            return _bezeichnung2.SecureTrim();
        }
        set
        {
            SetPropertyValue("Bezeichnung2", ref _bezeichnung2, value);
        }
    }
    [DbType("varchar(50)")]
    public string Bezeichnung3
    {
        get
        {
            return _bezeichnung3.SecureTrim();
        }
        set
        {
            SetPropertyValue("Bezeichnung3", ref _bezeichnung3, value);
        }
    }
    public System.Nullable<System.DateTime> fromdate
    {
        get
        {
            return ffromdate;
        }
        set
        {
            SetPropertyValue("fromdate", ref ffromdate, value);
        }
    }
    public System.Nullable<System.DateTime> todate
    {
        get
        {
            return ftodate;
        }
        set
        {
            SetPropertyValue("todate", ref ftodate, value);
        }
    }
    public System.Nullable<DateTime> insertdate
    {
        get
        {
            return finsertdate;
        }
        set
        {
            SetPropertyValue("insertdate", ref finsertdate, value);
        }
    }
    public string insertuser
    {
        get
        {
            return finsertuser.SecureTrim();
        }
        set
        {
            SetPropertyValue("insertuser", ref finsertuser, value);
        }
    }
    public string insertmachine
    {
        get
        {
            return finsertmachine.SecureTrim();
        }
        set
        {
            SetPropertyValue("insertmachine", ref finsertmachine, value);
        }
    }
    /// <summary>
    /// Binds the object to the given session; the parameterless constructor below uses the default
    /// session instead.
    /// </summary>
    public sal_firmareslohncodepers(Session session) : base(session) { }

    public sal_firmareslohncodepers() : base(DevExpress.Xpo.Session.DefaultSession) { }

    /// <summary>
    /// Runs for new objects only and does nothing beyond the base call.
    /// </summary>
    public override void AfterConstruction()
    {
        base.AfterConstruction();
    }
}
}
