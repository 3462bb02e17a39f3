/*
 * Maps one sal_elmArchive row holding a message id, four text fields for incoming and outgoing
 * signed and encrypted content, an insert time and an environment number. It derives from
 * XPLiteObject rather than BaseMDO<int>, so there is no Id override and rows are addressed by
 * SalElmarchiveId alone, with no optimistic-lock field and no deferred deletion.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace MIVORIO.BIZ.Mdo
{
public class sal_elmArchive : XPLiteObject
{
int fSalElmarchiveId;
[Key(true)]
[Persistent("sal_elmArchive_id")]
public int SalElmarchiveId
{
	get { return fSalElmarchiveId; }
	set { SetPropertyValue<int>("SalElmarchiveId", ref fSalElmarchiveId, value); }
}

string fMsgid;
/// <summary>
/// msgId is NOT NULL in the generated schema; nothing here checks it before save.
/// </summary>
[Persistent(@"msgId"), Nullable(false)]
public string Msgid
{
	get { return fMsgid; }
	set { SetPropertyValue<string>("Msgid", ref fMsgid, value); }
}

string fInsigned;
[Persistent(@"InSigned"), Size(-1)]
public string Insigned
{
	get { return fInsigned; }
	set { SetPropertyValue<string>("Insigned", ref fInsigned, value); }
}

string fInencrypted;
[Persistent(@"InEncrypted"), Size(-1)]
public string Inencrypted
{
	get { return fInencrypted; }
	set { SetPropertyValue<string>("Inencrypted", ref fInencrypted, value); }
}

string fOutsigned;
[Persistent(@"OutSigned"), Size(-1)]
public string Outsigned
{
	get { return fOutsigned; }
	set { SetPropertyValue<string>("Outsigned", ref fOutsigned, value); }
}

string fOutencrypted;
[Persistent(@"OutEncrypted"), Size(-1)]
public string Outencrypted
{
	get { return fOutencrypted; }
	set { SetPropertyValue<string>("Outencrypted", ref fOutencrypted, value); }
}

/// <summary>
/// Nullable, so an archive row may exist with no insert time.
/// </summary>
DateTime? fInsertat;
[Persistent(@"InsertAt")]
public DateTime? Insertat
{
	get { return fInsertat; }
	set { SetPropertyValue<DateTime?>("Insertat", ref fInsertat, value); }
}

/// <summary>
/// Non-nullable int: an unset value is stored as 0.
/// </summary>
int fEnvironment;
[Persistent("Environment")]
public int Environment
{
	get { return fEnvironment; }
	set { SetPropertyValue<int>("Environment", ref fEnvironment, value); }
}

    public sal_elmArchive(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
}
}
