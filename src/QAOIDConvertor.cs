/*
 * Converts an object identifier among three forms held in editable fields: a dashed OID
 * "class-type-server-number", a packed 64-bit long OID, and a DBID. Each button converts its own
 * field and fills the other two: OID goes to long OID and then on to DBID, long OID goes to both,
 * and DBID goes to long OID and then on to OID. In the long OID, class sits in bits 56-63, type in
 * 48-55, server in 40-47 and number in 0-39. In the DBID, number starts at bit 20, server sits in
 * 12-19 and a DB type code in 0-11. Type codes cross between the forms through QADataTypes, where
 * 0 means invalid.
 */
using UnityEngine;

public class QAOIDConvertor : QAToolsUI 
{
    private QADataTypes mDataTypes = new QADataTypes();
    
    public override void PrepareCallBacks()
    {
        AssignCallback("ConvertOID", ConvetOID);
        AssignCallback("ConvertLongOID", ConvetLongOID);
        AssignCallback("ConvertDBID", ConvetDBID);
    }
    
    private void ConvetOID(object param)
    {
        string oid = GrabInput ("InputOID");
        // Empty or missing input only shows a warning; no field changes.
        if (!string.IsNullOrEmpty(oid))
        {
            ConvertOIDToLongOID(oid);
        }
        else
        {
            MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Warning", "No OID value entered");
        }
    }
    
    private void ConvetLongOID(object param)
    {
        string longOid = GrabInput ("InputLongOID");
        if (!string.IsNullOrEmpty(longOid))
        {
            // Both conversions parse the same text separately, so one can fill its field while the
            // other warns.
            ConvertLongOIDToOID(longOid);
            ConvertLongOIDToDBID(longOid);
        }
        else
        {
            MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Warning", "No OID value entered");
        }
    }
    
    private void ConvetDBID(object param)
    {
        string dbid = GrabInput ("InputDBID");
        if (!string.IsNullOrEmpty(dbid))
        {
            ConvertDBIDToLongOID(dbid);
        }
        else
        {
            MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Warning", "No DBID value entered");
        }
    }

    private void ConvertOIDToLongOID(string oid)
    {
        // Needs three dashes, and everything after the third is taken as the number, so
        // "1-2-3-4-5" fails to parse and warns.
        int dash1 = oid.IndexOf('-', 0);
        int dash2 = (dash1>=0) ? oid.IndexOf('-', dash1+1) : -1;
        int dash3 = (dash2>=0) ? oid.IndexOf('-', dash2+1) : -1;
        
        if (dash1 >= 0 && dash2 >= 0 && dash3 >= 0)
        {
            ulong cls = 0;
            ulong type = 0;
            ulong svr = 0;
            ulong num = 0;
            
            try
            {
                // ToUInt64 throws on signs, letters, blanks or values over 64 bits; the catch
                // below turns any of these into the warning.
                cls = System.Convert.ToUInt64(oid.Substring(0, dash1));
                type = System.Convert.ToUInt64(oid.Substring(dash1 + 1, dash2 - dash1 - 1));
                svr = System.Convert.ToUInt64(oid.Substring(dash2 + 1, dash3 - dash2 - 1));
                num = System.Convert.ToUInt64(oid.Substring(dash3 + 1, oid.Length - dash3 - 1));
                
                // Parts are shifted but not masked, so each must fit its field (class, type and
                // server 0-255, number below 2^40) or its bits mix into the next field. Example:
                // "1-2-3-4" gives 2^56 + 2*2^48 + 3*2^40 + 4 = 72623842526232580.
                ulong longOid = ((cls << ClassShift) | (type << TypeShift) | (svr << ServerShift) | num);
                
                string newValue = longOid.ToString();
                SetValue("InputLongOID",newValue);

                ConvertLongOIDToDBID(newValue);
            }
            catch
            {
                MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Warning", "Not a valid OID");
            }
        }
        else
        {
            MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Warning", "Not a valid OID");
        }
    }
    
    private void ConvertLongOIDToOID(string longOid)
    {
        try
        {
            ulong l = System.Convert.ToUInt64(longOid);
            
            // Masks undo the packing; 72623842526232580 splits back into 1, 2, 3 and 4.
            ulong cls = ((l >> ClassShift) & ClassMask);
            ulong type = ((l >> TypeShift) & TypeMask);
            ulong svr = ((l >> ServerShift) & ServerMask);
            ulong num = (l & NumMask);
    
            string newValue = cls.ToString() + "-" + type.ToString() + "-" +
                svr.ToString() + "-" + num.ToString();
            SetValue("InputOID",newValue);
        }
        catch
        {
            MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Warning", "Not a valid OID");
        }
    }
    
    private void ConvertDBIDToLongOID(string dbid)
    {
        try
        {
            ulong l = System.Convert.ToUInt64(dbid);
            
            // GetOIDType maps the 12-bit DB type code to a long OID type, and a result of 0
            // rejects the DBID.
            ulong type = (ulong)mDataTypes.GetOIDType((int)(l & DBTypeMask));
            if (type != 0)
            {
                ulong svr = ((l >> DBServerShift) & ServerMask);
                ulong num = ((l >> DBObjectShift) & NumMask);
    
                // A DBID carries no class, so the class field is always set to DBServerClass (4).
                ulong longOid = (DBServerClass << ClassShift) | (type << TypeShift) | (svr << ServerShift) | num;
                
                string newValue = longOid.ToString();
                SetValue("InputLongOID",newValue);
                ConvertLongOIDToOID(newValue);
            }
            else
            {
                MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Warning", "Not a valid DBID");
            }
        }
        catch
        {
            MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Warning", "Not a valid DBID");
        }
    }
    
    private void ConvertLongOIDToDBID(string longOid)
    {
        try
        {
            ulong l = System.Convert.ToUInt64(longOid);
            
            // Reverse mapping of the type byte; 0 means the type has no DBID form.
            ulong dbtype = (ulong)mDataTypes.GetDBIDType((int)((l >> TypeShift) & TypeMask));
            if (dbtype != 0)
            {
                ulong svr = ((l >> ServerShift) & ServerMask);
                ulong objid = (l & NumMask);
                // Inverse of the DBID split above: number at bit 20, server at bit 12, type code
                // in the low bits.
                ulong dbid = (objid << DBObjectShift) | (svr << DBServerShift) | (dbtype);
                
                SetValue("InputDBID",dbid.ToString());
            }
            else
            {
                MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Warning", "Not a valid OID");
            }
        }
        catch
        {
            MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Warning", "Not a valid OID");
        }
    }

    private void SetValue(string name, string value)
    {
        // A missing or non-editable widget is skipped without a warning.
        UIEditableArea ct = owner.FindWidget(name) as UIEditableArea;
        if (ct != null)
        {
            ct.text = value;
        }
    }
    
    private const ulong DBServerClass = 4;
    private const ulong ClassMask = 0xFF;
    private const ulong TypeMask = 0xFF;
    private const ulong ServerMask = 0xFF;
    private const ulong DBTypeMask = 0xFFF;
    private const ulong DBObjectMask = 0xFFFFFFFFFF;
    private const ulong DBServerMask = 0xFF;
    private const ulong NumMask    = 0xFFFFFFFFFF;
    private const int ClassShift = 56;
    private const int TypeShift = 48;
    private const int ServerShift = 40;
    private const int DBObjectShift = 20;
    private const int DBServerShift = 12;
}
