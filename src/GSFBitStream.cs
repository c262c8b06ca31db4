/*
 * A growable bit buffer with a position, limit, capacity and mark. It reads and writes single
 * bits, bytes at any bit offset, and whole integers. Bits are stored most significant first inside
 * each byte. Writes grow the array through Resize, and reads throw once they would pass the limit.
 * Integer encoding goes to nested IntCompressor subclasses: IntBytes writes fixed big-endian
 * bytes, and the compressor field holds the mode-90 variable-length encoder. The Cond methods put
 * a one-bit changed flag in front of the value, and the Replace methods overwrite an earlier value
 * at a bit offset, then restore the caller's position.
 */
using System;
using System.Text;

/**
 * 可変長整数の圧縮機能付きBitStreamです。
 * <br>
 * 内部表現用のバイト配列、読み込み／書き込み位置、リミット、容量などの情報を保持します。
 * <br>
 * 書き込み処理で容量が不足した場合、内部表現用のバイト配列は
 * 現在の2倍のサイズと、必要なサイズに{@value #ALLOC}バイトを加えたサイズの大きい方に拡張されます。
 * <br>
 * バイト配列を指定して生成したインスタンスは読み取り専用です。
 */
public class GSFBitStream {

  /** 整数の圧縮モードの既定値 */
  private const int DefaultMode = 90;

  /** 1バイトのビット数 */
  private const int UNIT = 8;

  /** 圧縮時のフィールド長単位の基数 */
  private const int BASE = 3;

  /** 圧縮時のフィールド長単位のマスク */
  private const int MASK = 7;

  /** 内部表現用のバイト配列の拡張単位サイズ（8KB） */
  private const int ALLOC = 8192;


  /** 内部表現用のバイト配列内の先頭位置 */
  private int off;

  /** 論理的なビット配列を表す内部表現用のバイト配列 */
  private byte[] buf;

  /** 現在の読み込み／書き込み位置（ビットインデックス） */
  private int pos;

  /** 現在のリミット（ビットインデックス） */
  private int lim;

  /** バイト配列の容量（ビット数） */
  private int cap;

  /** マーク位置。{@link #Reset()} でposを戻せる位置 */
  private int mark = -1;

  /** {@link #HasArray} で参照する読み取り専用フラグ */
  private bool readOnly;

  /** 非圧縮で整数を記録する方式インスタンス */
  private IntCompressor noCompress = new IntBytes();

  /** 指定モード( 90 を既定値)の可変長整数圧縮方式インスタンス　*/
  private IntCompressor compressor = GetCompressor(DefaultMode);


  /**
   * コンストラクタ
   * <br>
   * 全ビットがゼロで、容量が8192ビットの内部表現用のバイト配列を生成して割り当てます。
   * <br>
   * バイト配列の0バイト目から内部表現が始まり、バイト配列の0バイト目にビットの書き込みを開始します。
   */
  public GSFBitStream() : base() {
    off = pos = 0;
    // With off still 0, IndexByte(8192 + 7) rounds 8192 bits up to 1024 bytes. off must be
    // assigned before this call because IndexByte adds it.
    buf = new byte[IndexByte(ALLOC + 8 - 1)];
    // Capacity and limit are counted in bits, so 1024 bytes give 8192 and the whole array is
    // writable at once.
    lim = cap = buf.Length << BASE;
    mark = -1;
    readOnly = false;
  }

  /**
   * コンストラクタ
   * <br>
   * 指定されたバイト配列sourceを内部表現用のバイト配列（バッキング配列）として持つ
   * 新しい読み取り専用のインスタンスを生成します。
   *
   * @param source 内部表現用のバイト配列
   * @param off 内部表現として使う先頭位置
   * @exception NullReferenceException sourceがnullの場合
   */
  public GSFBitStream(byte[] source, int off) : this(source, off, source.Length - off) {
  }

  /**
   * コンストラクタ
   * <br>
   * 指定されたバイト配列の指定部分をバッキング配列として持つ
   * 新しい読み取り専用のインスタンスを生成します。
   * 
   * @param source バッキング配列
   * @param off バッキング配列内の先頭位置
   * @param len 内部表現として使うバイト数
   */
  public GSFBitStream(byte[] source, int off, int len) : base() {
    // The caller's array is kept without copying, so later changes to it show through this stream.
    buf = source;
    this.off = off;
    pos = 0;
    // cap covers only the len bytes after off, while reads add off through IndexByte. For a
    // 10-byte source and off 4, cap is 48 bits and bit 0 lies in source[4].
    lim = cap = len << BASE;
    mark = -1;
    readOnly = true;
  }


  /** 0～7ビット位置を残す上位ビット列を表す配列 */
  private static byte[] BML = {
    0, 0x80, 0xc0, 0xe0, 0xf0,
    0xf8, 0xfc, 0xfe,
  };

  /** 0～7ビット位置を残す下位ビット列を表す配列 */
  private static byte[] BMR = {
    0xff, 0x7f, 0x3f, 0x1f, 0x0f,
    0x07, 0x03, 0x01
  };

  /** ビットマスク列挙 */
  private static byte[] BM = {
    0x80, 0x40, 0x20, 0x10, 0x08, 0x04, 0x02, 0x01
  };


  /**
   * ビットインデックスから、内部表現用のバイト配列（バッキング配列）のインデックスを求めます。
   * 
   * @param index ビットインデックス
   * @return インデックス
   */
  private int IndexByte(int index) {
    // With off 2, bit index 19 maps to byte 2 + (19 >> 3) = 4.
    return off + (index >> BASE);
  }

  /**
   * ビットインデックスから、ビット位置（8ビット単位の下位位置）を求めます。
   * 
   * @param index ビットインデックス
   * @return ビット位置
   */
  private int IndexBit(int index) {
    // The low three bits pick the bit inside the byte and index the BM, BML and BMR tables; 19
    // gives 3, and BM[3] is 0x10.
    return index & MASK;
  }

  /**
   * 指定されたビットインデックスまでを格納できるように
   * 内部表現用のバイト配列のサイズを調整します。
   * 内部表現用のバイト配列の拡張単位サイズは {@value #ALLOC} バイトです。
   * 
   * @param min 調整後の容量（ビット単位）の最小値
   * @exception Exception 読み取り専用の場合
   */
  private void Resize(int min) {
    // Only writable streams grow, and they always have off 0, because it is set by the default
    // constructor and by the Buffer setter.
    if (readOnly) {
      throw new Exception("Read-only");
    }
    // Rounds the requested bit count up to whole bytes, so 8193 bits need 1025 bytes.
    min = IndexByte(min + 8 - 1);	// 切り上げ
    // Takes the larger of doubling and the need plus 8192 bytes: with 1024 bytes and a need of
    // 1025, the new length is max(2048, 9217) = 9217.
    int len = Math.Max(2 * buf.Length, min + ALLOC);
    byte[] t = new byte[len];
    // Existing contents are carried over, so written bits and pos stay valid.
    Array.Copy(buf, t, buf.Length);
    buf = t;
    // The limit also moves to the new capacity, so a smaller limit set earlier is replaced.
    lim = cap = buf.Length * UNIT;
  }


  /**
   * 内部表現用のバイト配列を取得、設定します。
   * 設定すると位置、リミット、容量、マークを初期化し、書き込み可能にします。
   * @return 内部表現用のバイト配列
   * @exception Exception 読み取り専用の場合
   */
  public byte[] Buffer {
    get {
      // The array is exposed only for writable streams; a stream built over a caller's array
      // throws here even though it holds one.
      if (HasArray) {
	return buf;
      } else {
	throw new Exception("Read-only");
      }
    }
    set {
      // Adopts the given array without copying. Offset, position and mark are reset, the limit
      // becomes the array's full bit length, and the stream becomes writable even if it was
      // read-only.
      off = pos = 0;
      buf = value;
      lim = cap = buf.Length << BASE;
      mark = -1;
      readOnly = false;
    }
  }

  /**
   * バッファ先頭のオフセットを取得します。
   * @return バイト配列の先頭のオフセット
   * @exception Exception 読み取り専用の場合
   */
  public int ArrayOffset {
  	get {
      if (HasArray) {
	return off;
      } else {
	throw new Exception("Read-only");
      }
    }
  }



  /**
   * 現在の位置までのビットを格納するバイト数を取得します。
   * @return 現在の位置までのビットを格納するバイト数
   * @exception Exception 読み取り専用の場合
   */
  public int ArrayLength {
  	get {
      if (HasArray) {
	// Rounds pos up to whole bytes; IndexByte adds off and it is subtracted again, so pos 13 gives
	// (13 + 7) >> 3 = 2.
	return IndexByte(pos + 8 - 1) - off;
      } else {
	throw new Exception("Read-only");
      }
    }
  }

  /**
   * バイト配列の容量（ビット数）を取得し、設定します。
   * <br>
   * 容量を増やすと、内部表現用のバイト配列を拡張し、リミットを容量に合わせます。
   * @return 容量（ビット数）
   * @exception Exception 読み取り専用の場合
   * @exception ArgumentException 引数が負の数の場合
   */
  public int Capacity {
    get {
      return cap;
    } 
    set {
      if (readOnly) {
	throw new Exception("Read-only");
      }
      if (0 > value) {
	throw new ArgumentException("Invalid capacity: " + value);
      }
      // Capacity only grows: a value at or below the current one is accepted and ignored. Resize
      // also moves the limit to the new capacity.
      if (cap < value) {
	Resize(value);
      }
    }
  }

  /**
   * 現在の位置を0に、リミットを容量に設定し、
   * 読み取り専用でなければバイト配列の全ビットを0にします。
   * @see #Capacity
   */
  public void Clear() {
    pos = 0;
    // The limit returns to the full capacity, so bits past an earlier limit become reachable
    // again.
    lim = cap;
    mark = -1;
    if (!readOnly) {
      // A read-only stream keeps the caller's bytes untouched.
      Array.Clear(buf, 0, buf.Length);
    }
  }

  /**
   * リミットを現在の位置に設定し、現在の位置をゼロに戻します。
   */
  public void Flip() {
    // Turns written data into readable data: after writing 21 bits, the limit is 21 and reading
    // restarts at bit 0.
    lim = pos;
    pos = 0;
    mark = -1;
  }

  /**
   * バイト配列を直接操作可能かを判定します。
   * @return 読み取り専用でない場合真
   */
  public bool HasArray {
    get {
      return !readOnly;
    }
  }

  /**
   * 未読のビットが残っているかを判定します。
   * @return 未読のビットが残っている場合真。
   */
  public bool HasRemaining {
    get {
      // Counts bits, not bytes, so 3 unread bits still give true even though GetByte would throw.
      return 0 < Remaining;
    }
  }

  /**
   * @return 読み込み専用の場合真
   */
  public bool IsReadOnly {
    get {
      return readOnly;
    }
  }


  /**
   * リミットを取得/設定します
   * @return リミット
   * @exception ArgumentException 引数が0未満の場合
   * @exception Exception 読み取り専用の場合
   */
  public int Limit {
    get {
      return lim;
    }
    set {
      if (readOnly) {
	throw new Exception("Read-only");
      }
      if (0 > value) {
	throw new ArgumentException("Invalid limit: " + value);
      }
      // Resize sets lim to the enlarged capacity, and the assignment below then overrides it with
      // the requested value.
      if (value > cap) {
	Resize(value);
      }
      // Lowering the limit below the position pulls the position back through its setter, which
      // may drop the mark.
      if (value < pos) {
	Position = value;
      }
      lim = value;
    }
  }

  /**
   * 現在の位置をマーク（記録）します。
   * @see #Reset()
   */
  public void Mark() {
    mark = pos;
  }

  /**
   * バイト配列から次に読み込むべきビットの位置を表す、現在の位置を取得/設定します
   * @param value 現在の位置
   * @exception Exception 引数が0未満または現在のリミットを超える場合
   */
  public int Position {
    get {
      return pos;
    }
    set {
      // The position may equal the limit, leaving nothing to read, but never exceed it. The
      // Replace methods rely on this check when they jump to an offset.
      if (0 > value || value > lim) {
	throw new Exception("Invalid position argument");
      }
      // A mark past the new position is dropped.
      if (value < mark) {
	mark = -1;
      }
      pos = value;
    }
  }

  /**
   * 現在の位置から現在のリミットまでのビット数を取得します。
   * @return 現在の位置から 現在のリミットまでのビット数
   */
  public int Remaining {
    get {
      return lim - pos;
    }
  }

  /**
   * 現在の位置を、最後にマークした位置に戻します。
   * @exception Exception マークされていない場合
   * @see #Mark()
   */
  public void Reset() {
    // mark is -1 after construction, Clear, Flip, Rewind or a backward move past it, and Reset
    // throws in each of those cases.
    if (0 > mark) {
      throw new Exception("Invalid mark: " + mark);
    }
    pos = mark;
  }

  /**
   * 現在の位置をゼロにし、マークを破棄します。
   * @see #Mark()
   */
  public void Rewind() {
    pos = 0;
    mark = -1;
  }

  /**
   * 引数のビット値を、現在の位置に書き込みます。
   * <br>
   * 必要に応じて容量（ビット単位）の拡張を行います。
   * @param bit ビットに記録する値
   * @return 引数をそのまま返します。
   * @exception Exception 読み込み専用の場合
   */
  public bool Put(bool bit) {
    if (readOnly) {
      throw new Exception("Read-only");
    }
    // Growth is triggered by the limit rather than the capacity, so a write at a flipped or
    // lowered limit enlarges the array and moves the limit.
    if (pos + 1 > lim) {
      Resize(pos + 1);	// 拡張
    }
    if (bit) {
      // Only this one bit changes; the other seven bits of the byte are kept.
      buf[IndexByte(pos)] |= BM[IndexBit(pos)];
    } else {
      buf[IndexByte(pos)] &= (byte) ~BM[IndexBit(pos)];
    }
    pos++;
    // Returning the argument lets the Cond writers use the flag bit they just wrote as their
    // condition.
    return (bit);
  }

  /**
   * 引数のバイト値を現在の位置に8ビット書き込み、現在の位置を8ビット進めます。
   * <br>
   * 必要に応じて容量の拡張を行います。
   * @param b バイトに記録する値
   * @exception Exception 読み込み専用の場合
   */
  public void PutByte(byte b) {
    if (readOnly) {
      throw new Exception("Read-only");
    }
    // One byte past the current limit is enough because pos never exceeds lim.
    if (pos + 8 > lim) {
      Resize(lim + UNIT);	// 拡張
    }
    int i = IndexByte(pos);
    int j = IndexBit(pos);

    if (j == 0) {
      buf[i] = b;

     } else {
      // For j = 3 and b = 0xAB, n = 0xAB << 5 = 0x1560. The first byte keeps its top 3 bits
      // (BML[3] = 0xE0) and gains 0x15, the top 5 bits of b. The next byte becomes 0x60, which
      // holds the low 3 bits of b at its top.
      int n = (0xff & b) << (UNIT - j);	// 実際に取り出す部分を上位位置に移動
      buf[i] &= BML[j];
      buf[i] |= (byte) (n >> UNIT);
      // The following byte is overwritten whole, which clears its bits after the written ones;
      // ReplaceByte keeps them instead.
      buf[i + 1] = (byte) (BML[j] & n);
      }
    pos += UNIT;
    return;
  }

  /**
   * 配列の先頭から指定されたビット数を、現在の位置に書き込みます。
   * @param a 書き込むビットを格納した配列
   * @param len 書き込むビット数
   * @exception Exception 長さが不正な場合、または読み込み専用の場合
   */
  public void PutBits(byte[] a, int len) {
    // count is the number of bytes holding len bits, so len 13 gives 2. off is 0 for writable
    // streams, so IndexByte adds nothing.
    int count = IndexByte(len + UNIT - 1);
    // ArgumentCheck
    if ((0 > len) || (a.Length < count)) {
      throw new Exception("Invalid len: " + len);
    }
    PutBytes(a, 0, count);		// 8Bit単位で格納
    // Steps back over the padding: for len 13 and count 2, pos moves back 16 - 13 = 3 bits. Those
    // 3 written bits stay in the array until the next write covers them.
    pos += (len - (count << BASE));	// 余分に進めた位置を戻す
  }

  /**
   * 配列の内容を現在の位置に書き込みます。
   * @param a 書き込む配列
   * @exception Exception 読み込み専用の場合
   */
  public void PutBytes(byte[] a) {
    PutBytes(a, 0, a.Length);
  }

  /**
   * 配列の指定部分を現在の位置に書き込みます。
   * @param a 書き込む配列
   * @param off 配列内の先頭位置
   * @param len 書き込むバイト数
   * @exception Exception 読み込み専用の場合
   */
  public void PutBytes(byte[] a, int off, int len) {
    if (readOnly) {
      throw new Exception("Read-only");
    }
    // An empty write returns before any growth or position change.
    if (len == 0) {
      return;
    }
    // The check uses the limit, so a stream whose limit is below its capacity still grows here.
    if ((pos + len * UNIT) > lim) {
      Resize(lim + len * UNIT);	// 拡張
    }
    int i = IndexByte(pos);
    int j = IndexBit(pos);
    if (j == 0) {
      System.Array.Copy(a, off, buf, i, len);

      }
    else {
      // n is a sliding window that starts with the kept leading bits of the current byte. Each
      // round shifts in one source byte, so that bits 15..8 hold a complete output byte. The low j
      // bits of that source byte wait at the top of the low byte for the next round.
      int n = buf[i] & BML[j];	// 残し位置で再利用
      for (int x = len; 0 < x; x--) {
	n <<= j;
         n |= 0xff & a[off++];
	n <<= UNIT - j;
	buf[i++] = (byte) (n >> UNIT);
		}
      // The last partial byte keeps the final j source bits at its top and clears the rest.
      buf[i] = (byte) (BML[j] & n);
    }
    pos += len * UNIT;
	 return;
	}

  /**
   * 配列の内容を、次のバイト境界から書き込みます。
   * @param a 書き込む配列
   * @exception Exception 読み込み専用の場合
   */
  public void PutBytesAligned(byte[] a) {
    PutBytesAligned(a, 0, a.Length);
  }

  /**
   * 配列の指定部分を、次のバイト境界から書き込みます。
   * @param a 書き込む配列
   * @param off 配列内の先頭位置
   * @param len 書き込むバイト数
   * @exception Exception 読み込み専用の場合
   */
  public void PutBytesAligned(byte[] a, int off, int len) {
    if (readOnly) {
      throw new Exception("Read-only");
    }
    if (len == 0) {
      return;
    }
    int i = IndexByte(pos);
    int j = IndexBit(pos);
    int n = len * UNIT;
    // An unaligned position skips to the next boundary: pos 13 has j 5, so 3 bits are skipped and
    // copying starts at byte 2. The skipped bits keep their old contents.
    if (j != 0) {
      n += UNIT - j;	// バイト境界までの切り上げ分
      i++;	// 次のバイトから書き込む
    }
    // The growth check includes the skipped bits, so the copy below always fits.
    if (pos + n > lim) {
      Resize(lim + n);	// limも更新あり
    }
    System.Array.Copy(a, off, buf, i, len);
    // pos advances by the skipped bits plus the data, ending on a byte boundary.
    pos += n;
    return;
  }


  /// <summary>
  /// Plain writes use IntBytes, which stores the value big-endian in exactly 2, 4 or 8 bytes
  /// starting at the current bit.
  /// </summary>
  public void PutShort(short val) {
    noCompress.PutShort(this, (val));
  }

  public void PutInt(int val) {
    noCompress.PutInt(this, val);
  }

  public void PutLong(long val) {
    noCompress.PutLong(this, val);
  }

  /// <summary>
  /// Compressed writes use the compressor field, which GetCompressor filled with IntModeX for mode
  /// 90.
  /// </summary>
  public void PutShortCompressed(short val) {
    compressor.PutShort(this, val);
  }

  public void PutIntCompressed(int val) {
    compressor.PutInt(this, val);
  }

  public void PutLongCompressed(long val) {
    compressor.PutLong(this, val);
  }

  /// <summary>
  /// PutShortCond(5, 5) adds a single 0 bit, while PutShortCond(6, 5) adds a 1 bit and 16 value
  /// bits. The reader must call GetShortCond with the same previous value.
  /// </summary>
  public void PutShortCond(short val, short prev) {
    if (Put(val != prev)) {
      noCompress.PutShort(this, val);
    }
  }

  public void PutIntCond(int val, int prev) {
    if (Put(val != prev)) {
      noCompress.PutInt(this, val);
    }
  }

  public void PutLongCond(long val, long prev) {
    if (Put(val != prev)) {
      noCompress.PutLong(this, val);
    }
  }

  /// <summary>
  /// Same flag scheme, with the value written by the compressor instead of as plain bytes.
  /// </summary>
  public void PutShortCondCompressed(short val, short prev) {
    if (Put(val != prev)) {
      compressor.PutShort(this, val);
    }
  }

  public void PutIntCondCompressed(int val, int prev) {
    if (Put(val != prev)) {
      compressor.PutInt(this, val);
    }
  }

  public void PutLongCondCompressed(long val, long prev) {
    if (Put(val != prev)) {
      compressor.PutLong(this, val);
    }
  }

  /// <summary>
  /// index is a bit position. The value written there earlier is overwritten, and the current
  /// position is restored afterwards.
  /// </summary>
  public void ReplaceShort(int index, short val) {
    noCompress.ReplaceShort(this, index, val);
  }

  public void ReplaceInt(int index, int val) {
    noCompress.ReplaceInt(this, index, val);
  }

  public void ReplaceLong(int index, long val) {
    noCompress.ReplaceLong(this, index, val);
  }

  /// <summary>
  /// The compressed replace reads the header already at index to learn the stored width, and throws
  /// if the new value does not fit that width.
  /// </summary>
  public void ReplaceShortCompressed(int index, short val) {
    compressor.ReplaceShort(this, index, val);
  }

  public void ReplaceIntCompressed(int index, int val) {
    compressor.ReplaceInt(this, index, val);
  }

  public void ReplaceLongCompressed(int index, long val) {
    compressor.ReplaceLong(this, index, val);
  }

  /**  ReplaceInt等から利用 */
  private void ReplaceByte(byte b) {
    if (readOnly) {
      throw new Exception("Read-only");
    }
    // Unlike PutByte, replacing never grows the array; the eight bits must lie inside the current
    // limit.
    if (pos + 8 > lim) {
      throw new Exception("Buffer overflow");
    }
    int i = IndexByte(pos);
    int j = IndexBit(pos);

    if (j == 0) {
      buf[i] = b;

    } else {
      int n = (0xff & b) << (UNIT - j);	// 実際に取り出す部分を上位位置に移動
      buf[i] &= BML[j];
      buf[i] |= (byte) (n >> UNIT);
      // The next byte keeps its bits after the replaced ones: for j = 3, BMR[3] = 0x1F keeps its
      // low 5 bits before the low 3 bits of b are put on top.
      buf[i + 1] &= BMR[j];
      buf[i + 1] |= (byte) (BML[j] & n);
      }
    pos += UNIT;
    return;
  }


  /**
   * 現在の位置を変更しないで、バイト配列から次に読み込むべきビットの値を取得します。
   * @return 現在の位置のビットの値
   * @exception Exception 現在の位置がリミット以上の場合
   */
  public bool Peek() {
    if (pos + 1 > lim) {
      throw new Exception("Buffer underflow");
    }
    // Reads one bit from the most significant end, matching the layout Put writes.
    return (0 == (buf[IndexByte(pos)] & BM[IndexBit(pos)])) ? false : true;
  }

  /**
   * バイト配列から次に読み込むべきビットの値を取得し、現在の位置を１ビット進めます。
   * @return 現在の位置のビットの値
   * @exception Exception 現在の位置がリミット以上の場合
   */
  public bool Get() {
    bool b = Peek();
    pos++;
    return (b);
  }

  /**
   * 現在の位置を変更しないで、現在の位置を起点にした８ビットの値を取得します。
   * @return 現在の位置から8ビットの値
   * @exception Exception 現在の位置＋8ビットがリミットを超える場合
   */
  public byte PeekByte() {
    if (pos + 8 > lim) {
      throw new Exception("Buffer underflow");
    }
    byte in_byte;
    int i = IndexByte(pos);
    int j = IndexBit(pos);
    if (j == 0) {
      in_byte = buf[i];
    } else {
      // For j = 3, the low 5 bits of the first byte (BMR[3] = 0x1F) move to the top, and the top 3
      // bits of the next byte (BML[3] = 0xE0) move to the bottom. This rebuilds the byte that
      // PutByte split.
      in_byte = (byte) ((buf[i] & BMR[j]) << j);
      in_byte |= (byte) ((buf[i + 1] & BML[j]) >> (8 - j));
    }
    return (in_byte);
  }

  /**
   * 現在の位置から８ビットの値を取得し、現在の位置を８ビット進めます。
   * @return 現在の位置から8ビットの値
   * @exception Exception 現在の位置＋8ビットがリミットを超える場合
   */
  public byte GetByte() {
    if (pos + 8 > lim) {
      throw new Exception("Buffer underflow");
    }
    // The position moves only after PeekByte has returned without throwing.
    byte result = PeekByte();
    pos += UNIT;
    return result;
  }

  /**
   * 現在の位置から指定バイト数を読み込み、現在の位置を進めます。
   * @param count 読み込むバイト数
   * @return 読み込んだ配列
   * @exception Exception 現在の位置＋長さがリミットを超える場合
   */
  public byte[] GetBytes(int count) {
    return (GetBytes(new byte[count], 0, count));
  }

  /**
   * 現在の位置から指定バイト数を読み込んで配列に格納し、現在の位置を進めます。
   * @param a 格納する配列
   * @param off 配列内の格納先頭位置
   * @param len 読み込むバイト数
   * @return 格納した配列
   * @exception Exception 現在の位置＋長さがリミットを超える場合
   */
  public byte[] GetBytes(byte[] a, int off, int len) {
    // The whole range is checked before copying, so on failure neither a nor pos changes.
    if ((pos + len * UNIT) > lim) {
      throw new Exception("Buffer underflow");
    }
    int i = IndexByte(pos);
    int j = IndexBit(pos);

    if (j == 0) {
      System.Array.Copy(buf, i, a, off, len);

    } else {
      // Mirrors the window in PutBytes: after each round, bits 15..8 hold the low 8 - j bits of
      // one array byte followed by the top j bits of the next. Reading len bytes touches len + 1
      // array bytes.
      int n = (0xff & buf[i++]) << j;
      for (int x = 0; x < len; x++) {
	n <<= (UNIT - j);
	n |= (0xff & buf[i++]);
	n <<= j;
	a[off + x] = (byte) (n >> UNIT);
      }
    }
    pos += len * UNIT;
    return (a);
  }

  /**
   * 次のバイト境界から指定バイト数を読み込み、現在の位置を進めます。
   * @param count 読み込むバイト数
   * @return 読み込んだ配列
   * @exception Exception 切り上げた位置＋長さがリミットを超える場合
   */
  public byte[] GetBytesAligned(int count) {
    return (GetBytesAligned(new byte[count], 0, count));
  }

  /**
   * 次のバイト境界から指定バイト数を読み込んで配列に格納し、現在の位置を進めます。
   * @param a 格納する配列
   * @param off 配列内の格納先頭位置
   * @param len 読み込むバイト数
   * @return 格納した配列
   * @exception Exception 切り上げた位置＋長さがリミットを超える場合
   */
  public byte[] GetBytesAligned(byte[] a, int off, int len) {
    // A zero-length read returns before aligning, so the position does not move to the next
    // boundary.
    if (len == 0) {
      return (a);
    }
    int i = IndexByte(pos);
    int j = IndexBit(pos);
    int n = len * UNIT;
    // Matches PutBytesAligned: the bits up to the boundary are skipped and counted in the bound
    // check.
    if (j != 0) {
      n += UNIT - j;	// バイト境界までの切り上げ分
      i++;	// 次のバイトから読み込む
    }
    if ((pos + n) > lim) {
      throw new Exception("Buffer underflow");
    }
    System.Array.Copy(buf, i, a, off, len);
    pos += n;
    return (a);
  }

  /**
   * 現在の位置から２バイトを読み込みます。
   * @return 読み込んだshort値
   */
  public short GetShort() {
    // Reads two bytes big-endian, and the cast in IntCompressor.GetShort restores the sign.
    return noCompress.GetShort(this);
  }

  /**
   * 現在の位置から４バイトを読み込みます。
   * @return 読み込んだint値
   */
  public int GetInt() {
    return noCompress.GetInt(this);
  }

  /**
   * 現在の位置から８バイトを読み込みます。
   * @return 読み込んだlong値
   */
  public long GetLong() {
    return noCompress.GetLong(this);
  }

  /**
   * {@link #GetShort()}の圧縮モード版
   * @return 結果
   */
  public short GetShortCompressed() {
    // The decoder must match the writer's mode; every instance builds the mode-90 compressor.
    return compressor.GetShort(this);
  }

  /**
   * {@link #GetInt()}の圧縮モード版
   * @return 結果
   */
  public int GetIntCompressed() {
    return compressor.GetInt(this);
  }

  /** {@link #GetLong()}の圧縮モード版
  * @return 結果 */
  public long GetLongCompressed() {
    return compressor.GetLong(this);
  }
  
  /** {@link #GetShort()}の条件付き版
  * @param was 前回値
  * @return 結果 */
  public short GetShortCond(short was) {
    // Reads the flag bit written by PutShortCond. A 0 bit returns was without reading anything
    // further.
    return Get() ? noCompress.GetShort(this) : was;
  }

  /** {@link #GetInt()}の条件付き版
  * @param was 前回値
  * @return 結果 */
  public int GetIntCond(int was) {
    return Get() ? noCompress.GetInt(this) : was;
  }

  /** {@link #GetLong()}の条件付き版
  * @param was 前回値
  * @return 結果 */
  public long GetLongCond(long was) {
    return Get() ? noCompress.GetLong(this) : was;
  }

  /** {@link #GetShort()}の圧縮、条件付き版
  * @param was 前回値
  * @return 結果 */
  public short GetShortCondCompressed(short was) {
    return Get() ? compressor.GetShort(this) : was;
  }

  /** {@link #GetInt()}の圧縮、条件付き版
  * @param was 前回値
  * @return 結果 */
  public int GetIntCondCompressed(int was) {
    return Get() ? compressor.GetInt(this) : was;
  }

  /** {@link #GetLong()}の圧縮、条件付き版
  * @param was 前回値
  * @return 結果 */
  public long GetLongCondCompressed(long was) {
    return Get() ? compressor.GetLong(this) : was;
  }

  // Converter

  /** byte配列の先頭4バイトをintに変換します。 */
  private int ToInt(byte[] a) {
    // Big-endian: the first byte is most significant, so {0, 0, 1, 2} gives 258.
    return ((a[0] << 24) + ((0xFF & a[1]) << 16) + ((0xFF & a[2]) << 8) + (0xFF & a[3]));
  }

  /** byte配列の先頭8バイトをlongに変換します。 */
  private long ToLong(byte[] a) {
    // The 0L terms make shifts of 32 or more work on long, since an int shift uses only the low 5
    // bits of the count. + binds before << and &.
    return ((0L + a[0] << 56) + ((0L + 0xFF & a[1]) << 48)
	    + ((0L + 0xFF & a[2]) << 40) + ((0L + 0xFF & a[3]) << 32)
	    + ((0L + 0xFF & a[4]) << 24) + ((0xFF & a[5]) << 16)
	    + ((0xFF & a[6]) << 8) + (0xFF & a[7]));
  }

  /**
   * 指定範囲のビット列を文字列で表します。
   */
  public String ToString(int start, int end) {
    // Bits are printed most significant first, with a space after every 4 bits and two after every
    // 8. Groups are counted from stream bit 0, not from start, so bits 0 to 9 print as xxxx xxxx
    // xx.
    StringBuilder builder = new StringBuilder();
    while (start < end) {
      builder.Append(0 != (buf[IndexByte(start)] & BM[IndexBit(start)]) ? '1' : '0');
      if (0 == (++start % 4) && start < end) {
	builder.Append(' ');
	if (0 == (start % 8)) {
	  builder.Append(' ');
	}
      }
    }
    return builder.ToString();
  }
  /**
   * 指定モードで利用する変換方式インスタンスを取得します。
   * @return 指定モードの変換方式
   */
  private static IntCompressor GetCompressor(int mode) {
    // Each key equals the Mode property of the class it builds. Unknown keys throw
    // ArgumentException; the field initializer calls this with 90.
    switch (mode) {
      case 0:
	return new IntBytes();
      case 3:
	return new IntAmf3();
      case 10:
	return new IntMode01();
      case 20:
	return new IntMode02();
      case 30:
	return new IntMode03();
      case 31:
	return new IntMode03s();
      case 90:
	return new IntModeX();
      case 91:
	return new IntModeXs();
      default:
	throw new ArgumentException("mode");
    }
  }

  /**  整数型の情報をビット列に変換しバイナリストリームに記録します。 */
  private  abstract class IntCompressor {
    /**
     * 変換方式の識別用の値を取得します。
     * @return 変換方式の識別用の値
     */
    public  abstract int Mode {
      get;
    }

    /**
     * 指定したバイト数の整数をビット列に変換して書き込みます。
     */
    protected abstract void Put(GSFBitStream bs, long val, int w);

    /** 指定位置に書き込まれた整数を置き換えます。 */
    protected abstract void Replace(GSFBitStream bs, int offset, long val, int w);

    /** ビット列を読み込み、整数に変換します。 */
    protected abstract long Get(GSFBitStream bs, int w);

    protected IntCompressor() : base() {}

    /** 2 バイト整数を書き込みます。 */
    public void PutShort(GSFBitStream bs, short val) {
      // w is the size of the C# type in bytes; each subclass accepts only 2, 4 and 8 and indexes
      // its tables by w.
      Put(bs, val, 2);
    }

    /** 4 バイト整数を書き込みます。 */
    public void PutInt(GSFBitStream bs, int val) {
      Put(bs, val, 4);
    }

    /** 8 バイト整数を書き込みます。 */
    public void PutLong(GSFBitStream bs, long val) {
      Put(bs, val, 8);
    }

    /** 2 バイト整数を置き換えます。 */
    public void ReplaceShort(GSFBitStream bs, int offset, short val) {
      Replace(bs, offset, val, 2);
    }

    /** 4 バイト整数を置き換えます。 */
    public void ReplaceInt(GSFBitStream bs, int offset, int val) {
      Replace(bs, offset, val, 4);
    }

    /** 8 バイト整数を置き換えます。 */
    public void ReplaceLong(GSFBitStream bs, int offset, long val) {
      Replace(bs, offset, val, 8);
    }

    /** 2 バイト整数を読み込みます。 */
    public short GetShort(GSFBitStream bs) {
      // Keeps the low 16 bits of the long result, which restores the sign when the top byte was
      // read without sign extension.
      return (short) Get(bs, 2);
    }

    /** 4 バイト整数を読み込みます。 */
    public int GetInt(GSFBitStream bs) {
      return (int) Get(bs, 4);
    }

    /** 8 バイト整数を読み込みます。 */
    public long GetLong(GSFBitStream bs) {
      return Get(bs, 8);
    }
  }

  /** 圧縮せずにそのままバイト列で記録する方式インスタンス */
  private class IntBytes : IntCompressor {
    /**
     * {@link #Put(GSFBitStream, long, int)} で実行可能なバイト数が
     * 引数の場合にtrue
     */
    private static readonly bool[] _valid = { false, false, true, false, true,
      false, false, false, true};

    /** {@link #Put(GSFBitStream, long, int)} で受付可能な数値の最大値 */
    private static readonly long[] _max = { -1L, -1L, 32767L, -1L, 2147483647L,
      -1L, -1L, -1L, long.MaxValue};
    /** {@link #Put(GSFBitStream, long, int)} で受付可能な数値の最小値 */
    private static readonly long[] _min = {  0L,  0L, -32768L,  0L, -2147483648L,
      0L, 0L, 0L, long.MinValue};

    public override int Mode {
      get {
	return 0;
      }
    }

    protected override void Put(GSFBitStream bs, long val, int w) {
      // Widths other than 2, 4 and 8 throw before anything is written.
      if ((_valid.Length <= w) || !_valid[w]) {
	throw new ArgumentException("w");
      }
      // Rejects values outside the signed range of the width, such as 40000 with w 2.
      if ((val > _max[w]) || (val < _min[w])) {
	throw new ArgumentException("val");
      }
      // For w 4 the shift runs 24, 16, 8, 0, so 0x01020304 becomes the bytes 01 02 03 04.
      for (int s = (w - 1) * UNIT; 0 <= s; s -= UNIT) {
	bs.PutByte((byte) (0xFFL & (val >> s)));
      }
      return;
    }

    protected override void Replace(GSFBitStream bs, int offset,
	long val, int w) {
      if ((_valid.Length <= w) || !_valid[w]) {
	throw new ArgumentException("w");
      }
      if ((val > _max[w]) || (val < _min[w])) {
	throw new ArgumentException("val");
      }
      // The caller's position is saved and restored in finally, even when ReplaceByte throws part
      // way; bytes already replaced stay replaced.
      var pos = bs.Position;
      try {
	bs.Position = offset;
	for (int s = (w - 1) * UNIT; 0 <= s; s -= UNIT) {
	  bs.ReplaceByte((byte) (0xFFL & (val >> s)));
	}
      }
      finally {
	bs.Position = pos;
      }
      return;
    }

    protected override long Get(GSFBitStream bs, int w) {
      long val = 0L;
      for (int i = 0; i < w; i++) {
	// Bytes are joined without sign extension: short -2 reads as 0xFFFE = 65534, and the cast in
	// GetShort turns it back into -2.
	val = (val << UNIT) | (bs.GetByte() & 0xFFL);
      }
      return (val);
    }
  }

  /** AMF3の整数圧縮方式を処理する場合の方式インスタンス */
  private class IntAmf3 : IntCompressor {

    /**
     * {@link #Put(GSFBitStream, long, int)} で実行可能なバイト数が
     * 引数の場合にtrue
     */
    private static readonly bool[] _valid = { false, false, true, false, true,
      false, false, false, true};

    /** {@link #Put(GSFBitStream, long, int)} で受付可能な数値の最大値 */
    private static readonly long[] _max = { 63L, 8191L, 1048575L,
      134217727L, 17179869183L, 2199023255551L, 17592186044415L,
      36028797018963967L, 4611686018427387903L, long.MaxValue};

    /** {@link #Put(GSFBitStream, long, int)} で受付可能な数値の最小値 */
    private static readonly long[] _min = { -64L, -8192L, -1048576L,
      -134217728L, -17179869184L, -2199023255552L,
      -17592186044416L, -36028797018963968L,
      -4611686018427387904L, long.MinValue};

    /** 各長さでの符号ビット */
    private static readonly long[] _sbit = { 64L, 8192L, 1048576L,
      134217728L, 17179869184L, 2199023255552L,
      17592186044416L, 36028797018963968L,
      4611686018427387904L, long.MinValue};

    public override int Mode {
      get {
	return 3;
      }
    }

    protected override void Put(GSFBitStream bs, long val, int w) {
      // _valid has nine entries, so only 2, 4 and 8 are accepted.
      if (!_valid[w]) {
	throw new ArgumentException("w");
      }
      // i is the index of the shortest form, which uses i + 1 groups of 7 bits. For 100: 100 > 63
      // but 100 <= 8191, so i is 1. The search stops at w.
      int i = 0;
      if (0L > val) {
	for (; i < w; i++) {
	  if (val >= _min[i]) {
	    break;
	  }
	}
      } else {
	for (; i < w; i++) {
	  if (val <= _max[i]) {
	    break;
	  }
	}
      }
      // Groups go out most significant first, one per byte, with 0x80 on every byte but the last:
      // 100 becomes 80 64, and -1 becomes the single byte 7F.
      for (int j = i * 7; 0 <= j; j -= 7) {
	bs.PutByte((byte) ((0 < j ? 0x80 : 0) | (127L & (val >> j))));
      }
      return;
    }

    protected override void Replace(GSFBitStream bs, int offset,
	long val, int w) {
      if (!_valid[w]) {
	throw new ArgumentException("w");
      }
      var pos = bs.Position;
      try {
	bs.Position = offset;
	// Counts the bytes of the stored encoding: i starts at -1 and rises once per byte read,
	// stopping after a byte without 0x80. So 80 64 gives i 1.
	int i = -1;
	byte b = 0x80;
	for (; 0 != (b & 0x80); i++) {
	  b = bs.GetByte();
	}
	// The new value must fit the same number of groups, so a replacement never changes the encoded
	// length or shifts later data.
	if ((i > w) || (_max[i] < val) || (_min[i] > val)) {
	  throw new ArgumentException("val");
	}
	bs.Position = offset;	// GetByteで進めた分を戻す
	for (int j = i * 7; 0 <= j;j -= 7) {
	  bs.ReplaceByte((byte) ((0 < j ? 0x80 : 0) | (127L & (val >> j))));
	}
      }
      finally {
	bs.Position = pos;
      }
      return;
    }

    protected override long Get(GSFBitStream bs, int w) {
      long val = 0L;
      int i = -1;
      byte b = 0x80;
      for (; 0 != (b & 0x80); i++) {
	// Each byte adds its low 7 bits, and the loop ends after the first byte whose 0x80 bit is
	// clear.
	val = (val << 7) | (127L & (b = bs.GetByte()));
      }
      // _sbit[i] is the top bit of the 7·(i + 1)-bit field, and ORing _min[i] fills every higher
      // bit with ones. The byte 7F gives 127, bit 64 is set, and 127 | -64 = -1.
      if (0L != (_sbit[i] & val)) {
	val |= _min[i];
      }
      return (val);
    }
  }

  /** モード01の整数圧縮方式を処理する場合の方式インスタンス */
  private class IntMode01 : IntCompressor {

    /**
     * {@link #Put(GSFBitStream, long, int)} で実行可能なバイト数が
     * 引数の場合にtrue
     */
    private static readonly bool[] _valid = { false, false, true, false, true,
      false, false, false, true};

    /** {@link #Put(GSFBitStream, long, int)} で受付可能な数値の最大値 */
    private static readonly long[] _max = { 15L, 255L, 65535L, 16777215L,
      4294967295L, 1099511627775L, 281474976710655L, 72057594037927935L,
      long.MaxValue};

    /** {@link #Put(GSFBitStream, long, int)} で受付可能な数値の最小値 */
    private static readonly long[] _min = { -16L, -256L, -65536L, -16777216L,
      -4294967296L, -1099511627776L, -281474976710656L,
      -72057594037927936L, long.MinValue};

    public override int Mode {
      get {
	return 10;
      }
    }

    protected override void Put(GSFBitStream bs, long val, int w) {
      if (!_valid[w]) {
	throw new ArgumentException("w");
      }
      // i is the number of whole bytes needed; 0 means a 4-bit field for values from -16 to 15.
      // The search stops at w.
      var signed = (0L > val);
      int i = 0;
      if (signed) {
	for (; i < w; i++) {
	  if (val >= _min[i]) {
	    break;
	  }
	}
      } else {
	for (; i < w; i++) {
	  if (val <= _max[i]) {
	    break;
	  }
	}
      }
      // A lone 0 bit means w raw bytes follow. After a 1, a second bit chooses between two forms.
      // The short form, for non-negative values of at most one byte, writes 1 and a nibble or 0
      // and a byte. The long form writes a sign bit and a unary width.
      if (bs.Put(w > i)) {
	if (bs.Put(1 < i || signed)) {
	  bs.Put(signed);
	  // Writes a 1 for each x from w - 1 downward while x > i, then a 0 at x = i; no 0 is written
	  // once x reaches 1. For w 4, the value 300 (i 2) is 1 1 0 1 0 then 01 2C, and 5 is 1 0 1
	  // then 0101.
	  for (int x = w - 1; bs.Put(x > i) && (1 < x); x--) {
	  }

	} else {
	  bs.Put(0 == i);
	}
      }
      if (0 < i) {
	for (int s = (i - 1) * UNIT; 0 <= s; s -= UNIT) {
	  bs.PutByte((byte) (0xFFL & (val >> s)));
	}
      } else {
	// m runs 8, 4, 2, 1 and writes the low four bits of val most significant first, so -3 leaves
	// 1101.
	for (int m = 1 << BASE; 0 < m; m >>= 1) {
	  bs.Put(0L != (m & val));
	}
      }
      return;
    }

    protected override void Replace(GSFBitStream bs, int offset,
	long val, int w) {
      if (!_valid[w]) {
	throw new ArgumentException("w");
      }
      var pos = bs.Position;
      try {
	bs.Position = offset;
	int i = w;
	// Decodes the header exactly as Get does, leaving i as the stored width.
	if (bs.Get()) {
	  if (bs.Get()) {
	    // In the long form, the stored sign bit must match the new value, because the value bytes
	    // alone do not carry it.
	    if (bs.Get() != (0L > val)) {	// 符号不一致
	      throw new ArgumentException("val");
	    }
	    i--;
	    for (; 0 < i && bs.Get(); i--) {
	    }
	  } else {
	    i = bs.Get() ? 0 : 1;
	    // The short form has no sign bit and holds only non-negative values.
	    if (0L > val) {	// 符号不一致
	      throw new ArgumentException("val");
	    }
	  }
	}
	// The new value must fit the stored width; _max[0] and _min[0] bound the 4-bit field.
	if ((i > w) || (_max[i] < val) || (_min[i] > val)) {
	  throw new ArgumentException("val");
	}
	if (0 < i) {
	  for (int s = (i - 1) * UNIT; 0 <= s; s -= UNIT) {
	    bs.ReplaceByte((byte) (0xFFL & (val >> s)));
	  }
	} else {
	  for (int m = 1 << BASE; 0 < m; m >>= 1) {
	    bs.Put(0L != (m & val));
	  }
	}
      }
      finally {
	bs.Position = pos;
      }
      return;
    }

    protected override long Get(GSFBitStream bs, int w) {
      long val = 0L;
      int i = w;
      if (bs.Get()) {
        if (bs.Get()) {
	  if (bs.Get()) {
	    // Starting from all ones makes the bits shifted in below come out sign-extended.
	    val = -1L; //ここで負数扱いする
          }
	  i--;
          // i starts at w - 1 and drops by one per 1 bit until a 0 bit or until it reaches 0. This
          // mirrors Put leaving out the final 0 at x = 1.
          for (; 0 < i && bs.Get(); i--) {
          }
        } else {
          i = bs.Get() ? 0 : 1;
        }
      }
      if (0 < i) {
	for (int x = 0; x < i; x++) {
	  val = (val << UNIT) + (0xFFL & bs.GetByte());
	}
      } else {
	// (1 << 3) / 2 is 4, the number of nibble bits Put writes.
	for (int m = 0; m < (1 << BASE) / 2; m++) {
	  val = (val << 1) + ((bs.Get()) ? 1 : 0);
	}
      }
      return (val);
    }
  }

  /** モード02の整数圧縮方式を処理する場合の方式インスタンス */
  private class IntMode02 : IntCompressor {
    private static readonly bool[] _valid = { false, false, true, false, true,
      false, false, false, true};
    private static readonly long[] _max = { 15L, 255L, 65535L, 16777215L,
      4294967295L, 1099511627775L, 281474976710655L, 72057594037927935L,
      long.MaxValue};
    private static readonly long[] _min = { -16L, -256L, -65536L, -16777216L,
      -4294967296L, -1099511627776L, -281474976710656L, -72057594037927936L,
      long.MinValue};

    public override int Mode {
      get {
	return 20;
      }
    }

    protected override void Put(GSFBitStream bs, long val, int w) {
      if (!_valid[w]) {
	throw new ArgumentException("w");
      }
      bool signed = (0L > val);
      int i = 0;
      if (signed) {
	for (; i < w; i++) {
	  if (val >= _min[i]) {
	    break;
	  }
	}
      } else {
	for (; i < w; i++) {
	  if (val <= _max[i]) {
	    break;
	  }
	}
      }
      // Like mode 10 without the short form: a 1 bit is followed by a sign bit and the unary
      // width. For w 4, the value 5 is 1 0 1 1 1 then 0101, and 300 is 1 0 1 0 then 01 2C.
      if (bs.Put(w > i)) {
	bs.Put(signed);
	for (int x = w - 1; bs.Put(x > i) && (1 < x); x--) {
	}
      }
      if (0 < i) {
	for (int s = (i - 1) * UNIT; 0 <= s; s -= UNIT) {
	  bs.PutByte((byte) (0xFFL & (val >> s)));
	}
      } else {
	for (int m = 1 << BASE; 0 < m; m >>= 1) {
	  bs.Put(0L != (m & val));
	}
      }
      return;
    }

    protected override void Replace(GSFBitStream bs, int offset,
	long val, int w) {
      if (!_valid[w]) {
	throw new ArgumentException("w");
      }
      var pos = bs.Position;
      try {
	bs.Position = offset;
	int i = w;
	if (bs.Get()) {
	  // The sign bit belongs to the header, so the new value must share it.
	  if (bs.Get() != (val < 0L)) {	// 符号違い
	    throw new ArgumentException("val");
	  }
	  i--;
	  for (; 0 < i && bs.Get(); i--) {
	  }
	}
	if ((i > w) || (_max[i] < val) || (_min[i] > val)) {
	  throw new ArgumentException("val");
	}
	if (0 < i) {
	  for (int s = (i - 1) * UNIT; 0 <= s; s -= UNIT) {
	    bs.ReplaceByte((byte) (0xFFL & (val >> s)));
	  }
	} else {
	  for (int m = 1 << BASE; 0 < m; m >>= 1) {
	    bs.Put(0L != (m & val));
	  }
	}
      }
      finally {
	bs.Position = pos;
      }
      return;
    }

    protected override long Get(GSFBitStream bs, int w) {
      long val = 0L;
      int i = w;
      if (bs.Get()) {
          if (bs.Get()) {
	  // ここで符号ビットあり
	  val = -1L;
          }
	  // Mirrors the unary loop in Put; val was set to -1 for a stored sign, so the bytes read
	  // below are sign-extended.
	  i--;
          for (; 0 < i && bs.Get(); i--) {
          }
      }
      if (0 < i) {
	for (int x = 0; x < i; x++) {
	  val = (val << UNIT) + (0xFFL & bs.GetByte());
	}
      } else {
	for (int m = 0; m < (1 << BASE) / 2; m++) {
	  val = (val << 1) + ((bs.Get()) ? 1 : 0);
	}
      }
      return (val);
    }
  }

  /** モード03の整数圧縮方式を処理する場合の方式インスタンス */
  private class IntMode03 : IntCompressor {
    /// <summary>
    /// _bits[w] is the top bit of a fixed binary length field: one bit for w 2, two for w 4, three
    /// for w 8, and -1 marks widths that are not accepted. The field is used only when i &lt; w, so
    /// i always fits.
    /// </summary>
    private static readonly sbyte[] _bits = {-1, -1, 1, -1, 2, -1, -1, -1, 4};
    private static readonly long[] _max = { 7L, 127L,
      32767L, 8388607L, 2147483647L, 549755813887L, 140737488355327L,
      36028797018963967L, long.MaxValue};
    private static readonly long[] _min = { -8L, -128L,
      -32768L, -8388608L, -2147483648L, -549755813888L, -140737488355328L,
      -36028797018963968L, long.MinValue};
    /// <summary>
    /// _sbit[i] is the sign bit of the stored field: 8 for the 4-bit form, otherwise the top bit of
    /// i bytes.
    /// </summary>
    private static readonly long[] _sbit = { 8L, 128L,
      32768L, 8388608L, 2147483648L, 549755813888L, 140737488355328L,
      36028797018963968L, long.MinValue};


    public override int Mode {
      get {
	return 30;
      }
    }

    protected override void Put(GSFBitStream bs, long val, int w) {
      if (0 > _bits[w]) {
	throw new ArgumentException("w");
      }
      int i = 0;
      if (0L > val) {
	for (; i < w; i++) {
	  if (val >= _min[i]) {
	    break;
	  }
	}
      } else {
	for (; i < w; i++) {
	  if (val <= _max[i]) {
	    break;
	  }
	}
      }
      // A 0 means w raw bytes; a 1 is followed by i in binary. For w 4 and -3, i is 0 because -3
      // >= -8, giving 1 00 1101.
      if (bs.Put(w > i)) {
	for (int j = _bits[w]; 0 < j; j >>= 1) {
	  bs.Put(0 != (j & i));
	}
      }
      if (0 < i) {
	for (int s = (i - 1) * UNIT; 0 <= s; s -= UNIT) {
	  bs.PutByte((byte) (0xFFL & (val >> s)));
	}
      } else {
	for (int m = 1 << BASE; 0 < m; m >>= 1) {
	  bs.Put(0L != (m & val));
	}
      }
      return;
    }

    protected override void Replace(GSFBitStream bs, int offset,
	long val, int w) {
      if (0 > _bits[w]) {
	throw new ArgumentException("w");
      }
      var pos = bs.Position;
      try {
	bs.Position = offset;
	int i = 0;
	if (bs.Get()) {
	  // Reads the binary length back, most significant bit first.
	  for (int j = _bits[w]; 0 < j; j >>= 1) {
	    i = (i << 1) + (bs.Get() ? 1 : 0);
	  }
	} else {
	  i = w;
	}
	// The length is fixed in the header, so the new value must fit the stored width.
	if ((i > w) || (_max[i] < val) || (_min[i] > val)) {
	  throw new ArgumentException("val");
	}
	if (0 < i) {
	  for (int s = (i - 1) * UNIT; 0 <= s; s -= UNIT) {
	    bs.ReplaceByte((byte) (0xFFL & (val >> s)));
	  }
	} else {
	  for (int m = 1 << BASE; 0 < m; m >>= 1) {
	    bs.Put(0L != (m & val));
	  }
	}
      }
      finally {
	bs.Position = pos;
      }
      return;
    }

    protected override long Get(GSFBitStream bs, int w) {
      long val = 0L;
      int i = 0;
      if (bs.Get()) {
	for (int j = _bits[w]; 0 < j; j >>= 1) {
	  i = (i << 1) + (bs.Get() ? 1 : 0);
	}
      } else {
	i = w;
      }
      if (0 < i) {
	for (int j = 0; j < i; j++) {
	  val = (val << UNIT) + (0xFFU & bs.GetByte());
	}
      } else {
	for (int m = 0; m < (1 << BASE) / 2; m++) {
	  val = (val << 1) + ((bs.Get()) ? 1 : 0);
	}
      }
      // The nibble 1101 is 13, bit 8 is set, and 13 | -8 = -3. For raw w-byte data, _sbit[w] is
      // the type's own sign bit.
      if (0L != (_sbit[i] & val)) {
	val |= _min[i];
      }
      return (val);
    }
  }

  /** モード31の整数圧縮方式を処理する場合の方式インスタンス */
  private class IntMode03s : IntCompressor {
    private static readonly sbyte[] _bits = { -1, -1, 1, -1, 2, -1, -1, -1, 4};
    /// <summary>
    /// For the same i, each range is one bit wider than in mode 30, because the sign travels as a
    /// separate header bit: the nibble covers -16 to 15.
    /// </summary>
    private static readonly long[] _max = { 15L,
      255L, 65535L, 16777215L, 4294967295L, 1099511627775L, 281474976710655L,
      72057594037927935L, long.MaxValue};
    private static readonly long[] _min = { -16L,
      -256L, -65536L, -16777216L, -4294967296L, -1099511627776L,
      -281474976710656L, -72057594037927936L, long.MinValue};


    public override int Mode {
      get {
	return 31;
      }
    }

    protected override void Put(GSFBitStream bs, long val, int w) {
      if (0 > _bits[w]) {
	throw new ArgumentException("w");
      }
      bool signed = (0L > val);
      int i = 0;
      if (signed) {
	for (; i < w; i++) {
	  if (val >= _min[i]) {
	    break;
	  }
	}
      } else {
	for (; i < w; i++) {
	  if (val <= _max[i]) {
	    break;
	  }
	}
      }
      if (bs.Put(w > i)) {
	for (int j = _bits[w]; 0 < j; j >>= 1) {
	  bs.Put(0 != (j & i));
	}
	// The sign bit follows the length. Raw w-byte data has none, because its top bit already
	// carries the sign.
	bs.Put(signed);
      }
      if (0 < i) {
	for (int s = (i - 1) * UNIT; 0 <= s; s -= UNIT) {
	  bs.PutByte((byte) (0xFFL & (val >> s)));
	}
      } else {
	for (int m = 1 << BASE; 0 < m; m >>= 1) {
	  bs.Put(0L != (m & val));
	}
      }
      return;
    }

    protected override void Replace(GSFBitStream bs, int offset,
	long val, int w) {
      if (0 > _bits[w]) {
	throw new ArgumentException("w");
      }
      var pos = bs.Position;
      try {
	bs.Position = offset;
	int i = 0;
	if (bs.Get()) {
	  for (int j = _bits[w]; 0 < j; j >>= 1) {
	    i = (i << 1) + (bs.Get() ? 1 : 0);
	  }
	} else {
	  i = w;
	}
	if ((i > w) || (_max[i] < val) || (_min[i] > val)) {
	  throw new ArgumentException("val");
	}
	// After the length bits, the position sits on the stored sign bit, and this Put overwrites it.
	if (w > i) {	// 符号ビットの書き戻し
	  bs.Put(0L > val);
	}
	if (0 < i) {
	  for (int s = (i - 1) * UNIT; 0 <= s; s -= UNIT) {
	    bs.ReplaceByte((byte) (0xFFL & (val >> s)));
	  }
	} else {
	  for (int m = 1 << BASE; 0 < m; m >>= 1) {
	    bs.Put(0L != (m & val));
	  }
	}
      }
      finally {
	bs.Position = pos;
      }
      return;
    }

    protected override long Get(GSFBitStream bs, int w) {
      long val = 0L;
      int i = 0;
      if (bs.Get()) {
	for (int j = _bits[w]; 0 < j; j >>= 1) {
	  i = (i << 1) + (bs.Get() ? 1 : 0);
	}
        if (bs.Get()) {
          // With the sign bit set, shifting bits into all ones reads the nibble 1101 as -3.
          val = -1L;
        }
      } else {
	i = w;
      }
      if (0 < i) {
	for (int x = 0; x < i; x++) {
	  val = (val << UNIT) + (0xFFU & bs.GetByte());
	}
      } else {
	for (int m = 0; m < (1 << BASE) / 2; m++) {
	  val = (val << 1) + ((bs.Get()) ? 1 : 0);
	}
      }
      return (val);
    }
  }

  /** 既定のモード90の整数圧縮方式を処理する場合の方式インスタンス */
  private class IntModeX : IntCompressor {
    private static readonly bool[] _valid = { false, false, true, false, true,
      false, false, false, true};
    private static readonly long[] _max = { 7L, 127L,
      32767L, 8388607L, 2147483647L, 549755813887L, 140737488355327L,
      140737488355327L, long.MaxValue};
    private static readonly long[] _min = { -8L, -128L,
      -32768L, -8388608L, -2147483648L, -549755813888L, -140737488355328L,
      -140737488355328L, long.MinValue};
    private static readonly long[] _sbit = { 8L, 128L,
      32768L, 8388608L, 2147483648L, 549755813888L, 140737488355328L,
      36028797018963968L, long.MinValue};


    public override int Mode {
      get {
	// DefaultMode is 90, the key GetCompressor maps to this class.
	return DefaultMode;
      }
    }

    protected override void Put(GSFBitStream bs, long val, int w) {
      if (!_valid[w]) {
	throw new ArgumentException("w");
      }
      int i = 0;
      if (0L > val) {
	for (; i < w; i++) {
	  if (val >= _min[i]) {
	    break;
	  }
	}
      } else {
	for (; i < w; i++) {
	  if (val <= _max[i]) {
	    break;
	  }
	}
      }
      // A 0 means w raw bytes; a 1 is followed by i one bits and a closing 0, which is always
      // written because i < w. For w 4, 5 is 1 0 0101, 100 is 1 1 0 then 64, and 300 is 1 1 1 0
      // then 01 2C.
      if (bs.Put(w > i)) {
	for (int j = 0; bs.Put(j < i) && j < w; j++) {
	}
      }
      if (0 < i) {
	for (int s = (i - 1) * UNIT; 0 <= s; s -= UNIT) {
	  bs.PutByte((byte) (0xFFL & (val >> s)));
	}
      } else {
	for (int m = 1 << BASE; 0 < m; m >>= 1) {
	  bs.Put(0L != (m & val));
	}
      }
      return;
    }

    protected override void Replace(GSFBitStream bs, int offset,
	long val, int w) {
      if (!_valid[w]) {
	throw new ArgumentException("w");
      }
      var pos = bs.Position;
      try {
	bs.Position = offset;
	int i = 0;
	if (bs.Get()) {
	  // Counts one bits up to the closing 0, never more than w.
	  for (int j = 0; j < w && bs.Get(); j++) {
	    i++;
	  }
	} else {
	  i = w;
	}
	if ((i > w) || (_max[i] < val) || (_min[i] > val)) {
	  throw new ArgumentException("val");
	}
	if (0 < i) {
	  for (int s = (i - 1) * UNIT; 0 <= s; s -= UNIT) {
	    bs.ReplaceByte((byte) (0xFFL & (val >> s)));
	  }
	} else {
	  for (int m = 1 << BASE; 0 < m; m >>= 1) {
	    bs.Put(0L != (m & val));
	  }
	}
      }
      finally {
	bs.Position = pos;
      }
      return;
    }

    protected override long Get(GSFBitStream bs, int w) {
      long val = 0L;
      int i = 0;
      if (bs.Get()) {
	for (int j = 0; j < w && bs.Get(); j++) {
	  i++;
	}
      } else {
	i = w;
      }
      if (0 < i) {
	for (int j = 0; j < i; j++) {
	  val = (val << UNIT) + (0xFFU & bs.GetByte());
	}
      } else {
	for (int m = 0; m < (1 << BASE) / 2; m++) {
	  val = (val << 1) + ((bs.Get()) ? 1 : 0);
	}
      }
      // Sign-extends from the top bit of the stored field. -100 is stored with i 1 as the byte
      // 0x9C = 156; bit 128 is set, and 156 | -128 = -100.
      if (0L != (_sbit[i] & val)) {
	val |= _min[i];
      }
      return (val);
    }
  }

  /** モードXsの整数圧縮方式を処理する場合の方式インスタンス */
  private class IntModeXs : IntCompressor {
    private static readonly bool[] _valid = { false, false, true, false, true,
      false, false, false, true};
    private static readonly long[] _max = { 15L,
      255L, 65535L, 16777215L, 4294967295L, 1099511627775L, 281474976710655L,
      72057594037927935L, long.MaxValue};
    private static readonly long[] _min = { -16L,
      -256L, -65536L, -16777216L, -4294967296L, -1099511627776L,
      -281474976710656L, -72057594037927936L, long.MinValue};


    public override int Mode {
      get {
	return 91;
      }
    }

    protected override void Put(GSFBitStream bs, long val, int w) {
      if (!_valid[w]) {
	throw new ArgumentException("w");
      }
      bool signed = (0L > val);
      int i = 0;
      if (signed) {
	for (; i < w; i++) {
	  if (val >= _min[i]) {
	    break;
	  }
	}
      } else {
	for (; i < w; i++) {
	  if (val <= _max[i]) {
	    break;
	  }
	}
      }
      if (bs.Put(w > i)) {
	for (int j = 0; bs.Put(j < i) && j < w; j++) {
	}
	// A sign bit follows the unary length, so each width holds one more magnitude bit than in mode
	// 90. For w 4, -3 is 1 0 1 1101.
	bs.Put(signed);
      }
      if (0 < i) {
	for (int s = (i - 1) * UNIT; 0 <= s; s -= UNIT) {
	  bs.PutByte((byte) (0xFFL & (val >> s)));
	}
      } else {
	for (int m = 1 << BASE; 0 < m; m >>= 1) {
	  bs.Put(0L != (m & val));
	}
      }
      return;
    }

    protected override void Replace(GSFBitStream bs, int offset,
	long val, int w) {
      if (!_valid[w]) {
	throw new ArgumentException("w");
      }
      var pos = bs.Position;
      try {
	bs.Position = offset;
	int i = 0;
	if (bs.Get()) {
	  for (int j = 0; j < w && bs.Get(); j++) {
	    i++;
	  }
	} else {
	  i = w;
	}
	if ((i > w) || (_max[i] < val) || (_min[i] > val)) {
	  throw new ArgumentException("val");
	}
	// The position after the length is on the sign bit, which is overwritten here.
	if (w > i) {	// 符号ビットの書き戻し
	  bs.Put(0L > val);
	}
	if (0 < i) {
	  for (int s = (i - 1) * UNIT; 0 <= s; s -= UNIT) {
	    bs.ReplaceByte((byte) (0xFFL & (val >> s)));
	  }
	} else {
	  for (int m = 1 << BASE; 0 < m; m >>= 1) {
	    bs.Put(0L != (m & val));
	  }
	}
      }
      finally {
	bs.Position = pos;
      }
      return;
    }

    protected override long Get(GSFBitStream bs, int w) {
      long val = 0L;
      int i = 0;
      if (bs.Get()) {
	for (int j = 0; j < w && bs.Get(); j++) {
	  i++;
	}
        if (bs.Get()) {
          // Starting from all ones makes the value negative when the header's sign bit is set.
          val = -1L;
        }
      } else {
	i = w;
      }
      if (0 < i) {
	for (int j = 0; j < i; j++) {
	  val = (val << UNIT) + (0xFFU & bs.GetByte());
	}
      } else {
	for (int m = 0; m < (1 << BASE) / 2; m++) {
	  val = (val << 1) + ((bs.Get()) ? 1 : 0);
	}
      }
      return (val);
    }
  }
}
