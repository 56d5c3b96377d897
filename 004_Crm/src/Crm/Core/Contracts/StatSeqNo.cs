/*
 * Packs a status number and a submitter sequence number into one 64-bit value, with the status in
 * the high 32 bits and the sequence in the low 32, so equality and ordering reduce to comparing a
 * single long. Values are built from the two parts, from a raw long (also by implicit conversion)
 * or parsed from text. ToString writes the "stat/seq" form that Parse reads back.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using update.Lib.Contracts;

namespace update.Crm.Core.Contracts
{
    [TypeConverter(typeof(StatSeqNoTypeConverter))]
    public struct StatSeqNo : IComparable<StatSeqNo>, IComparable, IEquatable<StatSeqNo>
    {
        private readonly long _no;

        /// <summary>
        /// 无效的状态序号
        /// </summary>
        public static readonly StatSeqNo Invalid = new StatSeqNo(0, 0);

        /// <summary>
        /// 初始化一个<see cref="StatSeqNo"/>实例。
        /// </summary>
        /// <param name="statNo">服务单的状态序号（从0开始，按时间递增，当服务单状态改变时会自动加1。</param>
        /// <param name="seqNo">服务单提交人序号（从0开始，按时间递增。</param>
        public StatSeqNo(int statNo, int seqNo)
            : this(statNo, unchecked((uint)seqNo))
        {
        }

        /// <summary>
        /// 初始化一个<see cref="StatSeqNo"/>实例。
        /// </summary>
        /// <param name="statNo">服务单的状态序号（从0开始，按时间递增，当服务单状态改变时会自动加1。</param>
        /// <param name="seqNo">服务单提交人序号（从0开始，按时间递增。</param>
        [CLSCompliant(false)]
        public StatSeqNo(int statNo, uint seqNo)
        {
            // seqNo is unsigned, so it zero-extends into the low half without touching the status
            // bits; statNo 2 with seqNo 5 gives 0x0000000200000005.
            _no = (((long)statNo) << 32) | seqNo;
        }

        public StatSeqNo(long no)
        {
            _no = no;
        }

        /// <summary>
        /// Valid only when the packed value is positive, so Invalid (0) and any value with a
        /// negative statNo count as invalid, while statNo 0 with seqNo 1 is valid.
        /// </summary>
        [Volatile]
        public bool IsValid { get { return _no > 0; } }

        public int StatNo { get { return (int)(_no >> 32); } }

        /// <summary>
        /// Sequence values above int.MaxValue come back negative here; USeqNo reinterprets the same
        /// bits as unsigned.
        /// </summary>
        public int SeqNo { get { return (int)(_no & 0xffffffff); } }

        [CLSCompliant(false)]
        public uint USeqNo { get { return unchecked((uint)SeqNo); } }

        // ReSharper disable once InconsistentNaming
        public static bool operator ==(StatSeqNo v1, StatSeqNo v2)
        {
            return v1.Equals(v2);
        }

        // ReSharper disable once InconsistentNaming
        public static bool operator !=(StatSeqNo v1, StatSeqNo v2)
        {
            return !v1.Equals(v2);
        }

        // ReSharper disable once InconsistentNaming
        public static bool operator <(StatSeqNo v1, StatSeqNo v2)
        {
            return v1.CompareTo(v2) < 0;
        }

        // ReSharper disable once InconsistentNaming
        public static bool operator >(StatSeqNo v1, StatSeqNo v2)
        {
            return v1.CompareTo(v2) > 0;
        }

        public int CompareTo(StatSeqNo other)
        {
            // Signed long comparison orders by statNo first and then by seqNo as an unsigned
            // number.
            if (_no < other._no) { return -1; }
            if (_no > other._no) { return 1; }
            return 0;
        }

        public int CompareTo(object obj)
        {
            // The cast throws for null or for boxed values of any other type.
            return CompareTo((StatSeqNo)obj);
        }

        public bool Equals(StatSeqNo other)
        {
            return other._no == _no;
        }

        public static implicit operator StatSeqNo(long statSeqNo)
        {
            return new StatSeqNo(statSeqNo);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) { return false; }
            if (obj.GetType() != typeof(StatSeqNo)) { return false; }
            return Equals((StatSeqNo)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Mixes both halves, so equal packed values always give equal hashes.
                int result = StatNo;
                // ReSharper disable once NonReadonlyMemberInGetHashCode
                result = (result * 397) ^ SeqNo;
                return result;
            }
        }

        public static StatSeqNo Parse(string text)
        {
            // Null or empty text yields Invalid instead of an exception.
            if (string.IsNullOrEmpty(text)) { return Invalid; }
            var sep = text.IndexOf('/');
            // Requiring sep > 0 means text starting with a slash skips this branch and is parsed
            // whole.
            if (sep > 0)
            {
                var statNo = int.Parse(text.Substring(0, sep), CultureInfo.CurrentCulture);
                // Parsed as long, then cut to 32 bits, so "3/4294967295" keeps all bits and SeqNo
                // reads -1.
                var seqNo = long.Parse(text.Substring(sep + 1), CultureInfo.CurrentCulture);
                return new StatSeqNo(statNo, unchecked((uint)seqNo));
            }
            
            // Text without a slash is taken as the raw packed value, as ToInt64 returns it.
            return new StatSeqNo(long.Parse(text, CultureInfo.CurrentCulture));
        }

        public override string ToString()
        {
            // Invalid values print as empty text, which Parse maps back to Invalid.
            if (!IsValid)
            {
                return string.Empty;
            }
            return string.Format(CultureInfo.InvariantCulture, "{0}/{1}", StatNo, SeqNo);
        }

        public long ToInt64()
        {
            return _no;
        }
    }
}
