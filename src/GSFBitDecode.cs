/*
 * Builds a tree of 256-entry lookup tables from one bit code per byte value and uses it to turn a
 * bit stream back into bytes. A node is either a leaf, holding the byte and its code length, or an
 * inner table reached after eight code bits. decode looks up eight bits at a time, then sets the
 * stream position to just past the matched code.
 */
using System;
public class GSFBitDecode : GSFCommsObject {
    private static readonly GSFBitDecode LogObject = new GSFBitDecode();
    private int len;
    private Object _next;
    public GSFBitDecode(byte b, int len) {
        if (0 >= len) {
            throw new System.ArgumentException("len");
        }
        this._next = b;
        this.len = len;
    }
    public GSFBitDecode() {
        this._next = new GSFBitDecode[256];
        this.len = 0;
    }
    static private int[] BM = new int[]{0xff, 0x80, 0xC0, 0xE0, 0xF0, 0xF8, 0xFC, 0xFE};
    /// <summary>
    /// ba needs at least 256 entries, indexed by byte value. Each full code byte before the last
    /// selects or creates an inner table. The last byte fills every slot sharing its top len%8
    /// bits: a 3-bit code 101 fills 0xA0 to 0xBF, 32 slots, and an 8-bit code fills one.
    /// </summary>
    public static GSFBitDecode[] create(GSFBitCode[] ba) {
        GSFBitDecode[] root = new GSFBitDecode[256];
        for (int b = 0; 256 > b; b++) {
            int len = ba[b].depth();
            byte[] bc = ba[b].array();
            int i = (len - 1) >> 3;
            GSFBitDecode[] bm = root;
            for (int n = 0; n < i; n++) {
                int j = (0xFF & bc[n]);
                if (null == bm[j]) {
                    bm[j] = new GSFBitDecode();
                }
                bm = bm[j].next();
            }
            GSFBitDecode bd = new GSFBitDecode((byte)b, len);
            len = BM[7 & len];
            i = (len & bc[i]);
            len = 256 - len;
            for (int n = 0; n < len; n++) {
                if (null != bm[i + n]) {
                    // A clash is only logged; the later byte value takes the slot.
                    LogObject.Log("Duplicate entries");
                }
                bm[i + n] = bd;
            }
        }
        return root;
    }
    public static byte decode(GSFBitDecode[] b2a, GSFBitStream bs) {
        int p0 = bs.Position;
        GSFBitDecode bd = b2a[0xFF & bs.PeekByte()];
        while (!bd.isByte()) {
            p0 += 8;
            bs.Position = p0;
            bd = bd.next()[0xFF & bs.PeekByte()];
        }
        // Each inner step has already moved p0 by eight bits, so an 11-bit code ends at p0+3 after
        // one step.
        int len = bd.depth() % 8;
        bs.Position = p0 + ((0 == len) ? 8 : len);
        return bd.getByte();
    }
    public static void report(GSFBitDecode[] root) {
        _report("", 0, root);
    }
    /// <summary>
    /// Every one of the 256 slots is dereferenced, so each table must be fully populated;
    /// indentation grows by two spaces per level.
    /// </summary>
    protected static void _report(String x, int index, GSFBitDecode[] b2b) {
        int tabs = 0;
        int bytes = 0;
        for (int i = 0; 256 > i; i++) {
            if (b2b[i].isByte()) {
                bytes++;
            } else {
                tabs++;
            }
        }
        LogObject.Log("{0}{1:###} Table {2} tables, {3} bytes", x, index, tabs, bytes);
        x += "  ";
        for (int i = 0; 256 > i; i++) {
            if (!(b2b[i].isByte())) {
                _report(x, i, b2b[i].next());
            }
        }
    }
    public bool isByte() {
        return 0 < len;
    }
    public GSFBitDecode[] next() {
        if (0 < len) {
            throw new System.InvalidOperationException();
        }
        return (GSFBitDecode[])_next;
    }
    public byte getByte() {
        if (0 >= len) {
            throw new System.InvalidOperationException();
        }
        return (byte)_next;
    }
    public int depth() {
        if (0 >= len) {
            throw new System.InvalidOperationException();
        }
        return len;
    }
}
