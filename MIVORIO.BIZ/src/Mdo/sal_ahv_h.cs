/*
 * Maps one sal_ahv_h row through XPO: a link to a row by the int in fk_lohnlauf, insert and modify
 * audit fields, company and policy texts, four vers-numbers and a UID. Every setter goes through
 * SetPropertyValue so the Session tracks changes until commit. Id is bound to the generated key so
 * generic BaseMDO<int> code can load and save it.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using MIVORIO.BIZ.Dao;
using Commons.API.DAL;

namespace MIVORIO.BIZ.Mdo
{
public class sal_ahv_h : BaseMDO<int>
{

/// <summary>
/// Generated by XPO on first commit; 0 means the object has not been saved yet.
/// </summary>
int fKeySalAhvH;
[Key(true)]
[Persistent("key_sal_ahv_h")]
public int KeySalAhvH
{
get { return fKeySalAhvH; }
set
{
	SetPropertyValue<int>("KeySalAhvH", ref fKeySalAhvH, value);
}
}

/// <summary>
/// Plain int with no XPO association, so no referenced object is loaded and the value is not
/// checked against another table here.
/// </summary>
int fFkLohnlauf;
[Persistent("fk_lohnlauf")]
public int FkLohnlauf
{
get { return fFkLohnlauf; }
set
{
	SetPropertyValue<int>("FkLohnlauf", ref fFkLohnlauf, value);
}
}

/// <summary>
/// Non-nullable, unlike Modified below: if never set it holds DateTime's default rather than null.
/// </summary>
DateTime fInserted;
[Persistent("inserted")]
public DateTime Inserted
{
get { return fInserted; }
set
{
	SetPropertyValue<DateTime>("Inserted", ref fInserted, value);
}
}

int fInsertedBy;
[Persistent("inserted_by")]
public int InsertedBy
{
get { return fInsertedBy; }
set
{
	SetPropertyValue<int>("InsertedBy", ref fInsertedBy, value);
}
}

/// <summary>
/// Modified and ModifiedFrom stay null until a change is recorded, which tells an unchanged row
/// apart from one edited later.
/// </summary>
DateTime? fModified;
[Persistent("modified")]
public DateTime? Modified
{
get { return fModified; }
set
{
	SetPropertyValue<DateTime?>("Modified", ref fModified, value);
}
}

int? fModifiedFrom;
[Persistent("modified_from")]
public int? ModifiedFrom
{
get { return fModifiedFrom; }
set
{
	SetPropertyValue<int?>("ModifiedFrom", ref fModifiedFrom, value);
}
}

string fGesellschaft;
/// <summary>
/// Size(-1) maps to an unlimited text column, while the versNr columns below are capped at 200.
/// </summary>
[Persistent("gesellschaft")]
[Size(-1)]
public string Gesellschaft
{
get { return fGesellschaft; }
set
{
	SetPropertyValue<string>("Gesellschaft", ref fGesellschaft, value);
}
}

string fPoliceabrnr;
[Persistent("policeabrnr")]
[Size(-1)]
public string Policeabrnr
{
get { return fPoliceabrnr; }
set
{
	SetPropertyValue<string>("Policeabrnr", ref fPoliceabrnr, value);
}
}

string fPolicename;
[Persistent("policename")]
[Size(-1)]
public string Policename
{
get { return fPolicename; }
set
{
	SetPropertyValue<string>("Policename", ref fPolicename, value);
}
}

string fPolicenr;
[Persistent("policenr")]
[Size(-1)]
public string Policenr
{
get { return fPolicenr; }
set
{
	SetPropertyValue<string>("Policenr", ref fPolicenr, value);
}
}

string fVersnr1;
[Persistent("versNr1")]
[Size(200)]
public string Versnr1
{
get { return fVersnr1; }
set
{
	SetPropertyValue<string>("Versnr1", ref fVersnr1, value);
}
}

string fVersnr2;
[Persistent("versNr2")]
[Size(200)]
public string Versnr2
{
get { return fVersnr2; }
set
{
	SetPropertyValue<string>("Versnr2", ref fVersnr2, value);
}
}

string fVersnr3;
[Persistent("versNr3")]
[Size(200)]
public string Versnr3
{
get { return fVersnr3; }
set
{
	SetPropertyValue<string>("Versnr3", ref fVersnr3, value);
}
}

string fVersnr4;
[Persistent("versNr4")]
[Size(200)]
public string Versnr4
{
get { return fVersnr4; }
set
{
	SetPropertyValue<string>("Versnr4", ref fVersnr4, value);
}
}

/// <summary>
/// No Size attribute, so XPO uses its default string length for the UID column.
/// </summary>
string fUid;
[Persistent("UID")]
public string Uid
{
get { return fUid; }
set
{
	SetPropertyValue<string>("Uid", ref fUid, value);
}
}

public sal_ahv_h(Session session) : base(session) { }
public override void AfterConstruction() { base.AfterConstruction(); }
public override int Id
{
	get
	{
		return KeySalAhvH;
	}
	set
	{
		KeySalAhvH = value;
	}
}
}

}
