/*
 * Tests check that MsgPackStr round-trips strings in every MessagePack length class and decodes
 * maps, arrays and scalars into plain .NET objects. They also check that short, truncated or
 * non-string input yields an empty string or null instead of throwing. The Locker tests check how
 * the read-only lock behaves and how UnlockAndCopy replaces a locked file, with or without locking
 * it again.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

namespace VietHoaAIWhereWindsMeet.Tests {
    public class MsgPackStrTests {
        [Fact]
        public void StringsOfEveryLengthClassRoundTrip() {
            // fixstr, str 8, str 16 and str 32, each at its edges
            foreach (int length in new[] { 0, 31, 32, 255, 256, 65535, 65536 }) {
                // 'ư' takes two UTF-8 bytes, so the byte count is exactly length; for example, 31
                // gives 15×2+1 = 31.
                string text = new string('ư', length / 2) + new string('a', length % 2);
                byte[] packed = MsgPackStr.Encode(text);
                Assert.Equal(length, Encoding.UTF8.GetByteCount(text));
                Assert.Equal(text, MsgPackStr.Decode(packed));
                Assert.Equal(text, MsgPackStr.DecodeToObject(packed));
            }
            // A 32-byte string is one too long for fixstr, so it gets the str 8 header 0xD9 and
            // then one length byte.
            Assert.Equal(new byte[] { 0xD9, 32 }, new[] { MsgPackStr.Encode(new string('a', 32))[0], MsgPackStr.Encode(new string('a', 32))[1] });
            // 65536 bytes exceeds the str 16 maximum of 65535, so the str 32 header 0xDB is used.
            Assert.Equal(0xDB, MsgPackStr.Encode(new string('a', 65536))[0]);
        }

        [Fact]
        public void MapsArraysIntsBoolsAndNilDecode() {
            // {"a": 1, "b": [true, false, nil]}, then the same as map 16 / array 16
            var map = (Dictionary<string, object>)MsgPackStr.DecodeToObject(new byte[] { 0x82, 0xA1, (byte)'a', 0x01, 0xA1, (byte)'b', 0x93, 0xC3, 0xC2, 0xC0 });
            Assert.Equal(1, map["a"]);
            Assert.Equal(new List<object> { true, false, null }, map["b"]);
            // Map 16 and array 16 take big-endian two-byte counts: 0,1 gives one pair and 0,2
            // gives two items, namely fixint 127 and the empty fixstr 0xA0.
            var map16 = (Dictionary<string, object>)MsgPackStr.DecodeToObject(new byte[] { 0xDE, 0, 1, 0xA1, (byte)'k', 0xDC, 0, 2, 0x7F, 0xA0 });
            Assert.Equal(new List<object> { 127, "" }, map16["k"]);
            // uint 8, negative fixint, int 16, float 64 and bin 8 are read past, so the string after them stays in place
            var numbers = (List<object>)MsgPackStr.DecodeToObject(new byte[] { 0x96, 0xCC, 200, 0xFF, 0xD1, 0xFE, 0xD4,
                0xCB, 0x3F, 0xF8, 0, 0, 0, 0, 0, 0, 0xC4, 2, 1, 2, 0xA1, (byte)'x' });
            // The int 16 bytes 0xFE 0xD4 make -300, and the float 64 bytes 0x3FF8 followed by six
            // zeros make 1.5.
            Assert.Equal(new object[] { 200, -1, -300, 1.5, "x" }, new[] { numbers[0], numbers[1], numbers[2], numbers[3], numbers[5] });
            // Bin 8 payloads come back as a byte array.
            Assert.Equal(new byte[] { 1, 2 }, numbers[4]);
        }

        [Fact]
        public void TruncatedOrForeignInputGivesEmptyOrNull() {
            Assert.Equal("", MsgPackStr.Decode(new byte[0]));
            // The header declares 10 bytes but only one follows, so the input counts as truncated.
            Assert.Equal("", MsgPackStr.Decode(new byte[] { 0xD9, 10, (byte)'a' }));
            // A fixint is not a string, so Decode gives an empty string.
            Assert.Equal("", MsgPackStr.Decode(new byte[] { 0x01 }));
            Assert.Null(MsgPackStr.DecodeToObject(new byte[0]));
            Assert.Equal("", MsgPackStr.DecodeToObject(new byte[] { 0xDA, 0 }));
            Assert.Equal("", MsgPackStr.DecodeToObject(new byte[] { 0xA5, (byte)'a' }));
            // A truncated array header gives null, while the truncated str 16 above gives an empty
            // string.
            Assert.Null(MsgPackStr.DecodeToObject(new byte[] { 0xDC, 0 }));
        }
    }

    public class LockerTests {
        [Fact]
        public void LockSetsAndUnlockClearsReadOnly() {
            string file = Path.Combine(TestEnv.NewFolder("lock"), "f");
            Locker.Lock(file);
            // Locking a file that does not exist does not throw and leaves nothing locked.
            Assert.False(Locker.IsLocked(file));
            File.WriteAllText(file, "x");
            Locker.Lock(file);
            Assert.True(Locker.IsLocked(file));
            Locker.Unlock(file);
            Assert.False(Locker.IsLocked(file));
        }

        [Fact]
        public void UnlockAndCopyOverwritesReadOnlyFile() {
            string dir = TestEnv.NewFolder("lock");
            string source = Path.Combine(dir, "new"), dest = Path.Combine(dir, "old");
            File.WriteAllText(source, "mới");
            File.WriteAllText(dest, "cũ");
            Locker.Lock(dest);
            // Passing true locks the destination again after the copy; leaving it out leaves the
            // destination writable.
            Locker.UnlockAndCopy(source, dest, true);
            Assert.Equal("mới", File.ReadAllText(dest));
            Assert.True(Locker.IsLocked(dest));
            Locker.UnlockAndCopy(source, dest);
            Assert.False(Locker.IsLocked(dest));
            // a failed copy is reported, and the destination is not locked
            Assert.Throws<FileNotFoundException>(() => Locker.UnlockAndCopy(Path.Combine(dir, "missing"), dest, true));
            Assert.False(Locker.IsLocked(dest));
        }
    }
}
