/*
 * Holds a fixed-length string of bits packed most significant bit first into (len+7)/8 bytes. New
 * codes are derived from it by adding at the last bit position and by dropping the last bit, and
 * these results are returned as new instances built on copied buffers. Equality and hashing look
 * only at the first len bits, so padding bits in the last byte never matter.
 */
using System;
public class GSFBitCode {
    private int len;
    private byte[] buf;
    public GSFBitCode(int len) : this(len, null) {
        
    }
    /// <summary>
    /// A supplied buffer is kept by reference, not copied, and must be exactly (len+7)/8 bytes
    /// long; for example, len 9 needs 2.
    /// </summary>
    protected GSFBitCode(int len, byte[] buf) {
        if (0 >= len) {
            throw new System.ArgumentException("len");
        }
        int n = (len + 7) >> 3;
        if (null == buf) {
            buf = new byte[n];
        } else {
            if (buf.Length != n) {
                throw new System.ArgumentException("buf");
            }
        }
        this.len = len;
        this.buf = buf;
    }
    /// <summary>
    /// BML[k] keeps the top k bits of a byte; BM[k] selects bit k counted from the most significant
    /// end.
    /// </summary>
    static private int[] BML = new int[]{0x00, 0x80, 0xC0, 0xE0, 0xF0, 0xF8, 0xFC, 0xFE};
    static private int[] BM = new int[]{0x80, 0x40, 0x20, 0x10, 0x08, 0x04, 0x02, 0x01};
    /// <summary>
    /// Returns the internal buffer itself, so writing to it changes this code.
    /// </summary>
    public byte[] array() {
        return buf;
    }
    public int depth() {
        return len;
    }
    public bool bit(int i) {
        if (0 > i || i >= len) {
            throw new System.IndexOutOfRangeException();
        }
        return ((0 != (BM[i % 8] & buf[i >> 3])) ? true : false);
    }
    public GSFBitCode increment() {
        return new GSFBitCode(len, this.add(1));
    }
    /// <summary>
    /// Adds count at the current last bit, then drops that bit: with len 10 the kept byte 1 is
    /// masked with BML[1] = 0x80, and with len 9 the now-empty second byte is removed.
    /// </summary>
    public GSFBitCode popLevel(int count) {
        if (1 >= len) {
            throw new System.ArithmeticException("Underflow");
        }
        byte[] n = this.add(count);
        int rem = (len - 1) % 8;
        if (0 != rem) {
            int i = (len - 2) >> 3;
            n[i] = (byte)(n[i] & BML[rem]);
        } else {
            byte[] m = new byte[n.Length - 1];
            System.Array.Copy(n, m, m.Length);
            n = m;
        }
        return new GSFBitCode(len - 1, n);
    }
    /// <summary>
    /// Shifts n so its unit lands on bit len-1 (with len 3, 1 becomes 0x20). It then adds byte by
    /// byte from the last used byte, carrying upward, and a carry out of byte 0 throws.
    /// </summary>
    protected byte[] add(int n) {
        if (0 > n) {
            throw new System.ArgumentException("len");
        }
        int rem = len % 8;
        if (0 < rem) {
            n <<= 8 - rem;
        }
        int i = (len - 1) >> 3;
        byte[] x = new byte[i + 1];
        System.Array.Copy(buf, x, i + 1);
        for (; 0 != n && i >= 0; n = (int)((uint)n >> 8), i--) {
            n += (0xFF & x[i]);
            x[i] = (byte)(0xFF & n);
        }
        if (0 != n) {
            throw new System.ArithmeticException("overflow");
        }
        return x;
    }
    public override string ToString() {
        System.Text.StringBuilder sb = new System.Text.StringBuilder(len);
        for (int i = 0; i < len; i++) {
            sb.Append(((0 != (BM[i % 8] & buf[i >> 3])) ? '1' : '0'));
        }
        return sb.ToString();
    }
    public bool equalPrefix(GSFBitCode that) {
        if (this == that) {
            return true;
        }
        return this.Equals(that, Math.Min(len, that.len));
    }
    public override bool Equals(object obj) {
        if (this == obj) {
            return true;
        }
        if (null == obj || GetType() != obj.GetType()) {
            return false;
        }
        GSFBitCode that = (GSFBitCode)obj;
        if (len != that.len) {
            return false;
        }
        return this.Equals(that, len);
    }
    /// <summary>
    /// Compares all whole bytes, then only the top len%8 bits of the next: len 10 checks byte 0 and
    /// the 0xC0 bits of byte 1.
    /// </summary>
    protected bool Equals(GSFBitCode that, int len) {
        int n = len >> 3;
        for (int i = 0; i < n; i++) {
            if (buf[i] != that.buf[i]) {
                return false;
            }
        }
        int rem = len % 8;
        if (0 != rem && (BML[rem] & buf[n]) != (BML[rem] & that.buf[n])) {
            return false;
        }
        return true;
    }
    public override int GetHashCode() {
        int h = 17;
        h = 37 * h + len;
        int n = len >> 3;
        for (int i = 0; i < n; i++) {
            h = 37 * h + buf[i];
        }
        int rem = len % 8;
        if (0 != rem) {
            h = 37 * h + (BML[rem] & buf[n]);
        }
        return h;
    }
}
