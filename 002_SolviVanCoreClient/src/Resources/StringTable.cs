/*
 * Lazily turns slices of one shared UTF-8 byte buffer into strings and keeps each result for
 * reuse. Each public getter owns one fixed slot in StringCache and one fixed offset and length in
 * StringData. On its first call the slot is null, so the getter calls DecodeString, which decodes
 * that byte range, stores the string in the slot and returns it. Later calls return the stored
 * string without reading the buffer. The ranges sit back to back from byte 0 to byte 5962, so
 * StringData must hold at least 5963 bytes before any getter runs.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Resources
{
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    internal partial class StringTable
    {
        /// <summary>
        /// Buffer that holds the UTF-8 bytes of all 349 strings, packed end to end with no
        /// separators or length prefixes. The boundaries exist only as the offset and length
        /// constants in the getters. The field starts out null here, and a getter called while it
        /// is still null passes a null array to Encoding.UTF8.GetString, which throws
        /// ArgumentNullException. The field is writable, so assigning a different array later
        /// changes only the strings not yet decoded; slots that are already filled keep their old
        /// text.
        /// </summary>
        internal static byte[] StringData;
        /// <summary>
        /// One memo slot per getter, indexed 0 to 348 to match GetString0 through GetString348, so
        /// any getter added after the last one also needs this length to grow. A null slot means
        /// "not decoded yet". Decoding never yields null, so a filled slot is not decoded again.
        /// Other code in the assembly can set a slot back to null, which makes that getter decode
        /// its range afresh on its next call.
        /// </summary>
        internal static string[] StringCache = new string[349];
        /// <summary>
        /// Slow path shared by all getters, reached only when the caller's slot is still null.
        /// Offset and length count bytes, not characters: n bytes give n characters only when every
        /// byte is a one-byte UTF-8 sequence, and multibyte characters give fewer. A negative
        /// offset or length, or a range that runs past the end of StringData, makes GetString throw
        /// ArgumentOutOfRangeException before the cache is written. The slot then stays null and
        /// the next call tries again.
        /// </summary>
        private static string DecodeString(int index, int offset, int length)
        {
            // Decodes exactly length bytes starting at offset. If a range ended inside a multibyte
            // sequence, Encoding.UTF8 would put the replacement character U+FFFD there instead of
            // throwing. Correct text therefore depends on every offset and length pair falling on
            // character boundaries. A length of 0 gives an empty, non-null string.
            string value = Encoding.UTF8.GetString(StringData, offset, length);
            // The store has to happen before the return so that the getter's null test finds this
            // string on the next call. Two threads that call the same getter for the first time
            // can both decode and both store. Each gets a string with the same characters, and the
            // last write decides which instance stays cached. Reference writes are atomic, so a
            // reader sees either null or a complete string, never a partial one.
            StringCache[index] = value;
            // Returns the same reference that was just stored, so the first caller and later
            // callers share one string object, except for the first-call race described above.
            return value;
        }
        /// <summary>
        /// First entry of the table: slot 0 covers bytes 0 to 88. At 89 bytes it is the longest
        /// range in the table. Its offset of 0 anchors the layout, because every later offset
        /// equals the previous offset plus the previous length.
        /// </summary>
        public static string GetString0()
        {
            // The ?? operator runs DecodeString only while slot 0 is null. Every later call
            // returns the cached reference and does not read StringData at all.
            return StringCache[0] ?? DecodeString(0, 0, 89);
        }
        /// <summary>
        /// Worked example of the packing rule: GetString0 used 89 bytes starting at 0, so this
        /// range starts at 0 + 89 = 89 and covers bytes 89 to 104. The next getter then starts at
        /// 89 + 16 = 105.
        /// </summary>
        public static string GetString1()
        {
            return StringCache[1] ?? DecodeString(1, 89, 16);
        }
        public static string GetString2()
        {
            // Starts at 105 and takes 18 bytes, ending at 122, which is why GetString3 begins at
            // 123. If a length changed here without every later offset moving by the same amount,
            // the later getters would decode bytes that belong to their neighbours.
            return StringCache[2] ?? DecodeString(2, 105, 18);
        }
        public static string GetString3()
        {
            return StringCache[3] ?? DecodeString(3, 123, 11);
        }
        public static string GetString4()
        {
            return StringCache[4] ?? DecodeString(4, 134, 9);
        }
        public static string GetString5()
        {
            return StringCache[5] ?? DecodeString(5, 143, 8);
        }
        public static string GetString6()
        {
            return StringCache[6] ?? DecodeString(6, 151, 15);
        }
        public static string GetString7()
        {
            return StringCache[7] ?? DecodeString(7, 166, 6);
        }
        public static string GetString8()
        {
            return StringCache[8] ?? DecodeString(8, 172, 9);
        }
        public static string GetString9()
        {
            // 40 bytes from 181, ending at 220. The index passed to DecodeString must equal the
            // slot read on the left of ??. If they differed, the decoded text would land in
            // another getter's slot: that getter would return this text, and this getter would
            // decode again on every call because its own slot never fills.
            return StringCache[9] ?? DecodeString(9, 181, 40);
        }
        public static string GetString10()
        {
            return StringCache[10] ?? DecodeString(10, 221, 21);
        }
        public static string GetString11()
        {
            return StringCache[11] ?? DecodeString(11, 242, 37);
        }
        public static string GetString12()
        {
            return StringCache[12] ?? DecodeString(12, 279, 43);
        }
        public static string GetString13()
        {
            return StringCache[13] ?? DecodeString(13, 322, 39);
        }
        public static string GetString14()
        {
            return StringCache[14] ?? DecodeString(14, 361, 6);
        }
        public static string GetString15()
        {
            return StringCache[15] ?? DecodeString(15, 367, 6);
        }
        public static string GetString16()
        {
            return StringCache[16] ?? DecodeString(16, 373, 10);
        }
        public static string GetString17()
        {
            return StringCache[17] ?? DecodeString(17, 383, 12);
        }
        public static string GetString18()
        {
            // One byte at 395. A single byte decodes to one character only when it is below 0x80.
            // A lone byte of 0x80 or above is not a complete UTF-8 sequence and comes back as the
            // replacement character.
            return StringCache[18] ?? DecodeString(18, 395, 1);
        }
        public static string GetString19()
        {
            return StringCache[19] ?? DecodeString(19, 396, 7);
        }
        public static string GetString20()
        {
            // Getters are independent even when their byte ranges are adjacent. Calling
            // GetString20 fills only slot 20 and never slot 21, which decodes its own 41 bytes
            // from 444 on its own first call.
            return StringCache[20] ?? DecodeString(20, 403, 41);
        }
        public static string GetString21()
        {
            return StringCache[21] ?? DecodeString(21, 444, 41);
        }
        public static string GetString22()
        {
            return StringCache[22] ?? DecodeString(22, 485, 47);
        }
        public static string GetString23()
        {
            return StringCache[23] ?? DecodeString(23, 532, 42);
        }
        public static string GetString24()
        {
            return StringCache[24] ?? DecodeString(24, 574, 43);
        }
        public static string GetString25()
        {
            return StringCache[25] ?? DecodeString(25, 617, 43);
        }
        public static string GetString26()
        {
            return StringCache[26] ?? DecodeString(26, 660, 32);
        }
        public static string GetString27()
        {
            return StringCache[27] ?? DecodeString(27, 692, 26);
        }
        public static string GetString28()
        {
            // 51 bytes from 718 to 768. The first call costs time in proportion to the range
            // length, but that cost is paid once per slot. Later calls cost one array read and a
            // null test, whatever the length.
            return StringCache[28] ?? DecodeString(28, 718, 51);
        }
        public static string GetString29()
        {
            return StringCache[29] ?? DecodeString(29, 769, 7);
        }
        public static string GetString30()
        {
            return StringCache[30] ?? DecodeString(30, 776, 13);
        }
        public static string GetString31()
        {
            return StringCache[31] ?? DecodeString(31, 789, 25);
        }
        public static string GetString32()
        {
            return StringCache[32] ?? DecodeString(32, 814, 19);
        }
        public static string GetString33()
        {
            return StringCache[33] ?? DecodeString(33, 833, 4);
        }
        public static string GetString34()
        {
            return StringCache[34] ?? DecodeString(34, 837, 22);
        }
        public static string GetString35()
        {
            return StringCache[35] ?? DecodeString(35, 859, 7);
        }
        public static string GetString36()
        {
            return StringCache[36] ?? DecodeString(36, 866, 21);
        }
        public static string GetString37()
        {
            return StringCache[37] ?? DecodeString(37, 887, 6);
        }
        public static string GetString38()
        {
            // The slot index is a constant, so reading it cannot fail as long as the cache keeps
            // its 349 entries. An index of 349 or more would throw IndexOutOfRangeException on the
            // read, before DecodeString is reached.
            return StringCache[38] ?? DecodeString(38, 893, 3);
        }
        public static string GetString39()
        {
            return StringCache[39] ?? DecodeString(39, 896, 25);
        }
        public static string GetString40()
        {
            return StringCache[40] ?? DecodeString(40, 921, 29);
        }
        public static string GetString41()
        {
            return StringCache[41] ?? DecodeString(41, 950, 26);
        }
        public static string GetString42()
        {
            return StringCache[42] ?? DecodeString(42, 976, 30);
        }
        public static string GetString43()
        {
            return StringCache[43] ?? DecodeString(43, 1006, 23);
        }
        public static string GetString44()
        {
            return StringCache[44] ?? DecodeString(44, 1029, 27);
        }
        public static string GetString45()
        {
            return StringCache[45] ?? DecodeString(45, 1056, 24);
        }
        public static string GetString46()
        {
            return StringCache[46] ?? DecodeString(46, 1080, 28);
        }
        public static string GetString47()
        {
            return StringCache[47] ?? DecodeString(47, 1108, 26);
        }
        public static string GetString48()
        {
            return StringCache[48] ?? DecodeString(48, 1134, 15);
        }
        public static string GetString49()
        {
            return StringCache[49] ?? DecodeString(49, 1149, 27);
        }
        public static string GetString50()
        {
            return StringCache[50] ?? DecodeString(50, 1176, 28);
        }
        public static string GetString51()
        {
            // Slots 51 to 55 take 3 bytes each, so their offsets step 1204, 1207, 1210, 1213,
            // 1216, and slot 56 starts at 1216 + 3 = 1219.
            return StringCache[51] ?? DecodeString(51, 1204, 3);
        }
        public static string GetString52()
        {
            return StringCache[52] ?? DecodeString(52, 1207, 3);
        }
        public static string GetString53()
        {
            return StringCache[53] ?? DecodeString(53, 1210, 3);
        }
        public static string GetString54()
        {
            return StringCache[54] ?? DecodeString(54, 1213, 3);
        }
        public static string GetString55()
        {
            return StringCache[55] ?? DecodeString(55, 1216, 3);
        }
        public static string GetString56()
        {
            return StringCache[56] ?? DecodeString(56, 1219, 16);
        }
        public static string GetString57()
        {
            return StringCache[57] ?? DecodeString(57, 1235, 16);
        }
        public static string GetString58()
        {
            return StringCache[58] ?? DecodeString(58, 1251, 15);
        }
        public static string GetString59()
        {
            return StringCache[59] ?? DecodeString(59, 1266, 14);
        }
        public static string GetString60()
        {
            return StringCache[60] ?? DecodeString(60, 1280, 15);
        }
        public static string GetString61()
        {
            return StringCache[61] ?? DecodeString(61, 1295, 47);
        }
        public static string GetString62()
        {
            return StringCache[62] ?? DecodeString(62, 1342, 5);
        }
        public static string GetString63()
        {
            return StringCache[63] ?? DecodeString(63, 1347, 3);
        }
        public static string GetString64()
        {
            // 59 bytes from 1350 to 1408, so the one-byte entry of GetString65 follows at 1350 +
            // 59 = 1409.
            return StringCache[64] ?? DecodeString(64, 1350, 59);
        }
        public static string GetString65()
        {
            return StringCache[65] ?? DecodeString(65, 1409, 1);
        }
        public static string GetString66()
        {
            return StringCache[66] ?? DecodeString(66, 1410, 22);
        }
        public static string GetString67()
        {
            return StringCache[67] ?? DecodeString(67, 1432, 30);
        }
        public static string GetString68()
        {
            return StringCache[68] ?? DecodeString(68, 1462, 9);
        }
        public static string GetString69()
        {
            return StringCache[69] ?? DecodeString(69, 1471, 11);
        }
        public static string GetString70()
        {
            return StringCache[70] ?? DecodeString(70, 1482, 9);
        }
        public static string GetString71()
        {
            return StringCache[71] ?? DecodeString(71, 1491, 10);
        }
        public static string GetString72()
        {
            return StringCache[72] ?? DecodeString(72, 1501, 1);
        }
        public static string GetString73()
        {
            return StringCache[73] ?? DecodeString(73, 1502, 28);
        }
        public static string GetString74()
        {
            return StringCache[74] ?? DecodeString(74, 1530, 29);
        }
        public static string GetString75()
        {
            return StringCache[75] ?? DecodeString(75, 1559, 30);
        }
        public static string GetString76()
        {
            return StringCache[76] ?? DecodeString(76, 1589, 5);
        }
        public static string GetString77()
        {
            // Two bytes from 1594. They can be two one-byte characters or one two-byte UTF-8
            // character, so the returned string's Length can be 2 or 1 even though the byte count
            // is fixed.
            return StringCache[77] ?? DecodeString(77, 1594, 2);
        }
        public static string GetString78()
        {
            return StringCache[78] ?? DecodeString(78, 1596, 6);
        }
        public static string GetString79()
        {
            return StringCache[79] ?? DecodeString(79, 1602, 3);
        }
        public static string GetString80()
        {
            return StringCache[80] ?? DecodeString(80, 1605, 5);
        }
        public static string GetString81()
        {
            return StringCache[81] ?? DecodeString(81, 1610, 51);
        }
        public static string GetString82()
        {
            return StringCache[82] ?? DecodeString(82, 1661, 3);
        }
        public static string GetString83()
        {
            return StringCache[83] ?? DecodeString(83, 1664, 10);
        }
        public static string GetString84()
        {
            return StringCache[84] ?? DecodeString(84, 1674, 3);
        }
        public static string GetString85()
        {
            return StringCache[85] ?? DecodeString(85, 1677, 11);
        }
        public static string GetString86()
        {
            return StringCache[86] ?? DecodeString(86, 1688, 3);
        }
        public static string GetString87()
        {
            return StringCache[87] ?? DecodeString(87, 1691, 10);
        }
        public static string GetString88()
        {
            return StringCache[88] ?? DecodeString(88, 1701, 14);
        }
        public static string GetString89()
        {
            return StringCache[89] ?? DecodeString(89, 1715, 9);
        }
        public static string GetString90()
        {
            return StringCache[90] ?? DecodeString(90, 1724, 18);
        }
        public static string GetString91()
        {
            return StringCache[91] ?? DecodeString(91, 1742, 18);
        }
        public static string GetString92()
        {
            return StringCache[92] ?? DecodeString(92, 1760, 1);
        }
        public static string GetString93()
        {
            return StringCache[93] ?? DecodeString(93, 1761, 13);
        }
        public static string GetString94()
        {
            return StringCache[94] ?? DecodeString(94, 1774, 18);
        }
        public static string GetString95()
        {
            return StringCache[95] ?? DecodeString(95, 1792, 7);
        }
        public static string GetString96()
        {
            return StringCache[96] ?? DecodeString(96, 1799, 8);
        }
        public static string GetString97()
        {
            return StringCache[97] ?? DecodeString(97, 1807, 11);
        }
        public static string GetString98()
        {
            return StringCache[98] ?? DecodeString(98, 1818, 10);
        }
        public static string GetString99()
        {
            return StringCache[99] ?? DecodeString(99, 1828, 14);
        }
        public static string GetString100()
        {
            // The order of first calls does not matter. Each range is an absolute offset into
            // StringData, so decoding slot 100 before slots 0 to 99 still reads exactly bytes 1842
            // to 1853.
            return StringCache[100] ?? DecodeString(100, 1842, 12);
        }
        public static string GetString101()
        {
            return StringCache[101] ?? DecodeString(101, 1854, 9);
        }
        public static string GetString102()
        {
            return StringCache[102] ?? DecodeString(102, 1863, 7);
        }
        public static string GetString103()
        {
            return StringCache[103] ?? DecodeString(103, 1870, 17);
        }
        public static string GetString104()
        {
            return StringCache[104] ?? DecodeString(104, 1887, 20);
        }
        public static string GetString105()
        {
            return StringCache[105] ?? DecodeString(105, 1907, 2);
        }
        public static string GetString106()
        {
            return StringCache[106] ?? DecodeString(106, 1909, 1);
        }
        public static string GetString107()
        {
            return StringCache[107] ?? DecodeString(107, 1910, 17);
        }
        public static string GetString108()
        {
            return StringCache[108] ?? DecodeString(108, 1927, 6);
        }
        public static string GetString109()
        {
            return StringCache[109] ?? DecodeString(109, 1933, 25);
        }
        public static string GetString110()
        {
            return StringCache[110] ?? DecodeString(110, 1958, 3);
        }
        public static string GetString111()
        {
            return StringCache[111] ?? DecodeString(111, 1961, 5);
        }
        public static string GetString112()
        {
            return StringCache[112] ?? DecodeString(112, 1966, 7);
        }
        public static string GetString113()
        {
            return StringCache[113] ?? DecodeString(113, 1973, 28);
        }
        public static string GetString114()
        {
            return StringCache[114] ?? DecodeString(114, 2001, 7);
        }
        public static string GetString115()
        {
            return StringCache[115] ?? DecodeString(115, 2008, 2);
        }
        public static string GetString116()
        {
            return StringCache[116] ?? DecodeString(116, 2010, 31);
        }
        public static string GetString117()
        {
            return StringCache[117] ?? DecodeString(117, 2041, 30);
        }
        public static string GetString118()
        {
            return StringCache[118] ?? DecodeString(118, 2071, 9);
        }
        public static string GetString119()
        {
            return StringCache[119] ?? DecodeString(119, 2080, 21);
        }
        public static string GetString120()
        {
            return StringCache[120] ?? DecodeString(120, 2101, 19);
        }
        public static string GetString121()
        {
            return StringCache[121] ?? DecodeString(121, 2120, 26);
        }
        public static string GetString122()
        {
            return StringCache[122] ?? DecodeString(122, 2146, 48);
        }
        public static string GetString123()
        {
            return StringCache[123] ?? DecodeString(123, 2194, 55);
        }
        public static string GetString124()
        {
            return StringCache[124] ?? DecodeString(124, 2249, 22);
        }
        public static string GetString125()
        {
            return StringCache[125] ?? DecodeString(125, 2271, 11);
        }
        public static string GetString126()
        {
            return StringCache[126] ?? DecodeString(126, 2282, 1);
        }
        public static string GetString127()
        {
            // 81 bytes from 2283 to 2363, the second-longest range after slot 0. Slot 128
            // therefore begins at 2283 + 81 = 2364.
            return StringCache[127] ?? DecodeString(127, 2283, 81);
        }
        public static string GetString128()
        {
            return StringCache[128] ?? DecodeString(128, 2364, 2);
        }
        public static string GetString129()
        {
            return StringCache[129] ?? DecodeString(129, 2366, 7);
        }
        public static string GetString130()
        {
            return StringCache[130] ?? DecodeString(130, 2373, 18);
        }
        public static string GetString131()
        {
            return StringCache[131] ?? DecodeString(131, 2391, 14);
        }
        public static string GetString132()
        {
            return StringCache[132] ?? DecodeString(132, 2405, 3);
        }
        public static string GetString133()
        {
            return StringCache[133] ?? DecodeString(133, 2408, 8);
        }
        public static string GetString134()
        {
            return StringCache[134] ?? DecodeString(134, 2416, 3);
        }
        public static string GetString135()
        {
            return StringCache[135] ?? DecodeString(135, 2419, 11);
        }
        public static string GetString136()
        {
            return StringCache[136] ?? DecodeString(136, 2430, 3);
        }
        public static string GetString137()
        {
            return StringCache[137] ?? DecodeString(137, 2433, 13);
        }
        public static string GetString138()
        {
            return StringCache[138] ?? DecodeString(138, 2446, 17);
        }
        public static string GetString139()
        {
            return StringCache[139] ?? DecodeString(139, 2463, 13);
        }
        public static string GetString140()
        {
            return StringCache[140] ?? DecodeString(140, 2476, 13);
        }
        public static string GetString141()
        {
            return StringCache[141] ?? DecodeString(141, 2489, 6);
        }
        public static string GetString142()
        {
            return StringCache[142] ?? DecodeString(142, 2495, 24);
        }
        public static string GetString143()
        {
            return StringCache[143] ?? DecodeString(143, 2519, 18);
        }
        public static string GetString144()
        {
            return StringCache[144] ?? DecodeString(144, 2537, 18);
        }
        public static string GetString145()
        {
            return StringCache[145] ?? DecodeString(145, 2555, 2);
        }
        public static string GetString146()
        {
            return StringCache[146] ?? DecodeString(146, 2557, 15);
        }
        public static string GetString147()
        {
            return StringCache[147] ?? DecodeString(147, 2572, 3);
        }
        public static string GetString148()
        {
            // Zero-length entry: offset 2575 with length 0 reads no bytes, so GetString149 starts
            // at the same offset 2575. Decoding zero bytes still yields a non-null string, so this
            // slot is cached after the first call like every other, and ?? does not call
            // DecodeString for it again.
            return StringCache[148] ?? DecodeString(148, 2575, 0);
        }
        public static string GetString149()
        {
            // Shares offset 2575 with slot 148 because that entry takes no bytes. It covers 27
            // bytes from 2575 to 2601, so the next range starts at 2602.
            return StringCache[149] ?? DecodeString(149, 2575, 27);
        }
        public static string GetString150()
        {
            return StringCache[150] ?? DecodeString(150, 2602, 7);
        }
        public static string GetString151()
        {
            return StringCache[151] ?? DecodeString(151, 2609, 9);
        }
        public static string GetString152()
        {
            return StringCache[152] ?? DecodeString(152, 2618, 19);
        }
        public static string GetString153()
        {
            return StringCache[153] ?? DecodeString(153, 2637, 5);
        }
        public static string GetString154()
        {
            return StringCache[154] ?? DecodeString(154, 2642, 8);
        }
        public static string GetString155()
        {
            return StringCache[155] ?? DecodeString(155, 2650, 4);
        }
        public static string GetString156()
        {
            return StringCache[156] ?? DecodeString(156, 2654, 17);
        }
        public static string GetString157()
        {
            return StringCache[157] ?? DecodeString(157, 2671, 19);
        }
        public static string GetString158()
        {
            return StringCache[158] ?? DecodeString(158, 2690, 7);
        }
        public static string GetString159()
        {
            return StringCache[159] ?? DecodeString(159, 2697, 16);
        }
        public static string GetString160()
        {
            // Exceptions from DecodeString are caught neither there nor here; they reach whoever
            // called the getter. The slot is written only after a successful decode, so a failed
            // call leaves the cache as it was.
            return StringCache[160] ?? DecodeString(160, 2713, 21);
        }
        public static string GetString161()
        {
            return StringCache[161] ?? DecodeString(161, 2734, 14);
        }
        public static string GetString162()
        {
            return StringCache[162] ?? DecodeString(162, 2748, 20);
        }
        public static string GetString163()
        {
            return StringCache[163] ?? DecodeString(163, 2768, 2);
        }
        public static string GetString164()
        {
            return StringCache[164] ?? DecodeString(164, 2770, 3);
        }
        public static string GetString165()
        {
            return StringCache[165] ?? DecodeString(165, 2773, 3);
        }
        public static string GetString166()
        {
            return StringCache[166] ?? DecodeString(166, 2776, 22);
        }
        public static string GetString167()
        {
            return StringCache[167] ?? DecodeString(167, 2798, 16);
        }
        public static string GetString168()
        {
            return StringCache[168] ?? DecodeString(168, 2814, 14);
        }
        public static string GetString169()
        {
            return StringCache[169] ?? DecodeString(169, 2828, 15);
        }
        public static string GetString170()
        {
            return StringCache[170] ?? DecodeString(170, 2843, 18);
        }
        public static string GetString171()
        {
            return StringCache[171] ?? DecodeString(171, 2861, 24);
        }
        public static string GetString172()
        {
            return StringCache[172] ?? DecodeString(172, 2885, 23);
        }
        public static string GetString173()
        {
            return StringCache[173] ?? DecodeString(173, 2908, 24);
        }
        public static string GetString174()
        {
            return StringCache[174] ?? DecodeString(174, 2932, 27);
        }
        public static string GetString175()
        {
            return StringCache[175] ?? DecodeString(175, 2959, 28);
        }
        public static string GetString176()
        {
            return StringCache[176] ?? DecodeString(176, 2987, 11);
        }
        public static string GetString177()
        {
            return StringCache[177] ?? DecodeString(177, 2998, 3);
        }
        public static string GetString178()
        {
            return StringCache[178] ?? DecodeString(178, 3001, 16);
        }
        public static string GetString179()
        {
            return StringCache[179] ?? DecodeString(179, 3017, 23);
        }
        public static string GetString180()
        {
            return StringCache[180] ?? DecodeString(180, 3040, 3);
        }
        public static string GetString181()
        {
            return StringCache[181] ?? DecodeString(181, 3043, 20);
        }
        public static string GetString182()
        {
            return StringCache[182] ?? DecodeString(182, 3063, 10);
        }
        public static string GetString183()
        {
            return StringCache[183] ?? DecodeString(183, 3073, 21);
        }
        public static string GetString184()
        {
            return StringCache[184] ?? DecodeString(184, 3094, 22);
        }
        public static string GetString185()
        {
            // The static array keeps cached strings reachable for as long as the class stays
            // loaded. Calling every getter once therefore keeps all 349 decoded strings in memory,
            // and outside a first-call race each range is decoded at most once.
            return StringCache[185] ?? DecodeString(185, 3116, 15);
        }
        public static string GetString186()
        {
            return StringCache[186] ?? DecodeString(186, 3131, 26);
        }
        public static string GetString187()
        {
            return StringCache[187] ?? DecodeString(187, 3157, 23);
        }
        public static string GetString188()
        {
            return StringCache[188] ?? DecodeString(188, 3180, 23);
        }
        public static string GetString189()
        {
            return StringCache[189] ?? DecodeString(189, 3203, 10);
        }
        public static string GetString190()
        {
            return StringCache[190] ?? DecodeString(190, 3213, 17);
        }
        public static string GetString191()
        {
            return StringCache[191] ?? DecodeString(191, 3230, 6);
        }
        public static string GetString192()
        {
            return StringCache[192] ?? DecodeString(192, 3236, 14);
        }
        public static string GetString193()
        {
            return StringCache[193] ?? DecodeString(193, 3250, 10);
        }
        public static string GetString194()
        {
            return StringCache[194] ?? DecodeString(194, 3260, 10);
        }
        public static string GetString195()
        {
            return StringCache[195] ?? DecodeString(195, 3270, 6);
        }
        public static string GetString196()
        {
            return StringCache[196] ?? DecodeString(196, 3276, 9);
        }
        public static string GetString197()
        {
            return StringCache[197] ?? DecodeString(197, 3285, 16);
        }
        public static string GetString198()
        {
            return StringCache[198] ?? DecodeString(198, 3301, 8);
        }
        public static string GetString199()
        {
            return StringCache[199] ?? DecodeString(199, 3309, 20);
        }
        public static string GetString200()
        {
            return StringCache[200] ?? DecodeString(200, 3329, 23);
        }
        public static string GetString201()
        {
            return StringCache[201] ?? DecodeString(201, 3352, 13);
        }
        public static string GetString202()
        {
            return StringCache[202] ?? DecodeString(202, 3365, 6);
        }
        public static string GetString203()
        {
            return StringCache[203] ?? DecodeString(203, 3371, 13);
        }
        public static string GetString204()
        {
            return StringCache[204] ?? DecodeString(204, 3384, 14);
        }
        public static string GetString205()
        {
            return StringCache[205] ?? DecodeString(205, 3398, 12);
        }
        public static string GetString206()
        {
            return StringCache[206] ?? DecodeString(206, 3410, 18);
        }
        public static string GetString207()
        {
            return StringCache[207] ?? DecodeString(207, 3428, 20);
        }
        public static string GetString208()
        {
            return StringCache[208] ?? DecodeString(208, 3448, 5);
        }
        public static string GetString209()
        {
            return StringCache[209] ?? DecodeString(209, 3453, 21);
        }
        public static string GetString210()
        {
            // Slots 210 to 216 alternate ranges of 26 and 21 bytes: the offsets run 3474, 3500,
            // 3521, 3547, 3568, 3594, 3615, and slot 217 starts at 3615 + 26 = 3641.
            return StringCache[210] ?? DecodeString(210, 3474, 26);
        }
        public static string GetString211()
        {
            return StringCache[211] ?? DecodeString(211, 3500, 21);
        }
        public static string GetString212()
        {
            return StringCache[212] ?? DecodeString(212, 3521, 26);
        }
        public static string GetString213()
        {
            return StringCache[213] ?? DecodeString(213, 3547, 21);
        }
        public static string GetString214()
        {
            return StringCache[214] ?? DecodeString(214, 3568, 26);
        }
        public static string GetString215()
        {
            return StringCache[215] ?? DecodeString(215, 3594, 21);
        }
        public static string GetString216()
        {
            return StringCache[216] ?? DecodeString(216, 3615, 26);
        }
        public static string GetString217()
        {
            return StringCache[217] ?? DecodeString(217, 3641, 15);
        }
        public static string GetString218()
        {
            return StringCache[218] ?? DecodeString(218, 3656, 17);
        }
        public static string GetString219()
        {
            return StringCache[219] ?? DecodeString(219, 3673, 22);
        }
        public static string GetString220()
        {
            return StringCache[220] ?? DecodeString(220, 3695, 14);
        }
        public static string GetString221()
        {
            return StringCache[221] ?? DecodeString(221, 3709, 23);
        }
        public static string GetString222()
        {
            return StringCache[222] ?? DecodeString(222, 3732, 28);
        }
        public static string GetString223()
        {
            return StringCache[223] ?? DecodeString(223, 3760, 24);
        }
        public static string GetString224()
        {
            return StringCache[224] ?? DecodeString(224, 3784, 10);
        }
        public static string GetString225()
        {
            return StringCache[225] ?? DecodeString(225, 3794, 22);
        }
        public static string GetString226()
        {
            return StringCache[226] ?? DecodeString(226, 3816, 28);
        }
        public static string GetString227()
        {
            return StringCache[227] ?? DecodeString(227, 3844, 10);
        }
        public static string GetString228()
        {
            return StringCache[228] ?? DecodeString(228, 3854, 6);
        }
        public static string GetString229()
        {
            return StringCache[229] ?? DecodeString(229, 3860, 3);
        }
        public static string GetString230()
        {
            return StringCache[230] ?? DecodeString(230, 3863, 9);
        }
        public static string GetString231()
        {
            return StringCache[231] ?? DecodeString(231, 3872, 7);
        }
        public static string GetString232()
        {
            return StringCache[232] ?? DecodeString(232, 3879, 7);
        }
        public static string GetString233()
        {
            return StringCache[233] ?? DecodeString(233, 3886, 11);
        }
        public static string GetString234()
        {
            return StringCache[234] ?? DecodeString(234, 3897, 12);
        }
        public static string GetString235()
        {
            return StringCache[235] ?? DecodeString(235, 3909, 11);
        }
        public static string GetString236()
        {
            // Slots 236 to 239 take 3 bytes each, at 3920, 3923, 3926 and 3929, so slot 240 starts
            // at 3929 + 3 = 3932.
            return StringCache[236] ?? DecodeString(236, 3920, 3);
        }
        public static string GetString237()
        {
            return StringCache[237] ?? DecodeString(237, 3923, 3);
        }
        public static string GetString238()
        {
            return StringCache[238] ?? DecodeString(238, 3926, 3);
        }
        public static string GetString239()
        {
            return StringCache[239] ?? DecodeString(239, 3929, 3);
        }
        public static string GetString240()
        {
            return StringCache[240] ?? DecodeString(240, 3932, 12);
        }
        public static string GetString241()
        {
            return StringCache[241] ?? DecodeString(241, 3944, 10);
        }
        public static string GetString242()
        {
            return StringCache[242] ?? DecodeString(242, 3954, 27);
        }
        public static string GetString243()
        {
            return StringCache[243] ?? DecodeString(243, 3981, 23);
        }
        public static string GetString244()
        {
            return StringCache[244] ?? DecodeString(244, 4004, 21);
        }
        public static string GetString245()
        {
            return StringCache[245] ?? DecodeString(245, 4025, 4);
        }
        public static string GetString246()
        {
            return StringCache[246] ?? DecodeString(246, 4029, 28);
        }
        public static string GetString247()
        {
            return StringCache[247] ?? DecodeString(247, 4057, 26);
        }
        public static string GetString248()
        {
            return StringCache[248] ?? DecodeString(248, 4083, 19);
        }
        public static string GetString249()
        {
            return StringCache[249] ?? DecodeString(249, 4102, 11);
        }
        public static string GetString250()
        {
            return StringCache[250] ?? DecodeString(250, 4113, 19);
        }
        public static string GetString251()
        {
            return StringCache[251] ?? DecodeString(251, 4132, 29);
        }
        public static string GetString252()
        {
            return StringCache[252] ?? DecodeString(252, 4161, 26);
        }
        public static string GetString253()
        {
            return StringCache[253] ?? DecodeString(253, 4187, 24);
        }
        public static string GetString254()
        {
            return StringCache[254] ?? DecodeString(254, 4211, 26);
        }
        public static string GetString255()
        {
            // Slots 255 to 261 take 37, 25, 36, 23, 34, 26 and 37 bytes. Each offset is still the
            // previous one plus the previous length, for example 4237 + 37 = 4274 for slot 256.
            return StringCache[255] ?? DecodeString(255, 4237, 37);
        }
        public static string GetString256()
        {
            return StringCache[256] ?? DecodeString(256, 4274, 25);
        }
        public static string GetString257()
        {
            return StringCache[257] ?? DecodeString(257, 4299, 36);
        }
        public static string GetString258()
        {
            return StringCache[258] ?? DecodeString(258, 4335, 23);
        }
        public static string GetString259()
        {
            return StringCache[259] ?? DecodeString(259, 4358, 34);
        }
        public static string GetString260()
        {
            return StringCache[260] ?? DecodeString(260, 4392, 26);
        }
        public static string GetString261()
        {
            return StringCache[261] ?? DecodeString(261, 4418, 37);
        }
        public static string GetString262()
        {
            return StringCache[262] ?? DecodeString(262, 4455, 5);
        }
        public static string GetString263()
        {
            return StringCache[263] ?? DecodeString(263, 4460, 17);
        }
        public static string GetString264()
        {
            return StringCache[264] ?? DecodeString(264, 4477, 26);
        }
        /// <summary>
        /// Slots 265, 267 and 269 each take 3 bytes between longer ranges. They start at 4503, 4527
        /// and 4552, which are 4477 + 26, 4506 + 21 and 4530 + 22.
        /// </summary>
        public static string GetString265()
        {
            return StringCache[265] ?? DecodeString(265, 4503, 3);
        }
        public static string GetString266()
        {
            return StringCache[266] ?? DecodeString(266, 4506, 21);
        }
        public static string GetString267()
        {
            return StringCache[267] ?? DecodeString(267, 4527, 3);
        }
        public static string GetString268()
        {
            return StringCache[268] ?? DecodeString(268, 4530, 22);
        }
        public static string GetString269()
        {
            return StringCache[269] ?? DecodeString(269, 4552, 3);
        }
        public static string GetString270()
        {
            return StringCache[270] ?? DecodeString(270, 4555, 21);
        }
        public static string GetString271()
        {
            return StringCache[271] ?? DecodeString(271, 4576, 23);
        }
        public static string GetString272()
        {
            return StringCache[272] ?? DecodeString(272, 4599, 26);
        }
        public static string GetString273()
        {
            return StringCache[273] ?? DecodeString(273, 4625, 38);
        }
        public static string GetString274()
        {
            return StringCache[274] ?? DecodeString(274, 4663, 8);
        }
        public static string GetString275()
        {
            return StringCache[275] ?? DecodeString(275, 4671, 36);
        }
        public static string GetString276()
        {
            return StringCache[276] ?? DecodeString(276, 4707, 12);
        }
        public static string GetString277()
        {
            return StringCache[277] ?? DecodeString(277, 4719, 20);
        }
        public static string GetString278()
        {
            return StringCache[278] ?? DecodeString(278, 4739, 4);
        }
        public static string GetString279()
        {
            return StringCache[279] ?? DecodeString(279, 4743, 11);
        }
        public static string GetString280()
        {
            return StringCache[280] ?? DecodeString(280, 4754, 4);
        }
        public static string GetString281()
        {
            // Slots 281 to 284 take 7 bytes each, starting at 4758, 4765, 4772 and 4779, so slot
            // 285 starts at 4786.
            return StringCache[281] ?? DecodeString(281, 4758, 7);
        }
        public static string GetString282()
        {
            return StringCache[282] ?? DecodeString(282, 4765, 7);
        }
        public static string GetString283()
        {
            return StringCache[283] ?? DecodeString(283, 4772, 7);
        }
        public static string GetString284()
        {
            return StringCache[284] ?? DecodeString(284, 4779, 7);
        }
        public static string GetString285()
        {
            // Slots 285 to 294 come in pairs of equal length (11, 11, 6, 6, 10, 10, 8, 8, 12, 12).
            // Their offsets are 4786, 4797, 4808, 4814, 4820, 4830, 4840, 4848, 4856 and 4868, and
            // slot 295 starts at 4880.
            return StringCache[285] ?? DecodeString(285, 4786, 11);
        }
        public static string GetString286()
        {
            return StringCache[286] ?? DecodeString(286, 4797, 11);
        }
        public static string GetString287()
        {
            return StringCache[287] ?? DecodeString(287, 4808, 6);
        }
        public static string GetString288()
        {
            return StringCache[288] ?? DecodeString(288, 4814, 6);
        }
        public static string GetString289()
        {
            return StringCache[289] ?? DecodeString(289, 4820, 10);
        }
        public static string GetString290()
        {
            return StringCache[290] ?? DecodeString(290, 4830, 10);
        }
        public static string GetString291()
        {
            return StringCache[291] ?? DecodeString(291, 4840, 8);
        }
        public static string GetString292()
        {
            return StringCache[292] ?? DecodeString(292, 4848, 8);
        }
        public static string GetString293()
        {
            return StringCache[293] ?? DecodeString(293, 4856, 12);
        }
        public static string GetString294()
        {
            return StringCache[294] ?? DecodeString(294, 4868, 12);
        }
        public static string GetString295()
        {
            return StringCache[295] ?? DecodeString(295, 4880, 3);
        }
        public static string GetString296()
        {
            return StringCache[296] ?? DecodeString(296, 4883, 24);
        }
        public static string GetString297()
        {
            return StringCache[297] ?? DecodeString(297, 4907, 7);
        }
        public static string GetString298()
        {
            return StringCache[298] ?? DecodeString(298, 4914, 6);
        }
        public static string GetString299()
        {
            return StringCache[299] ?? DecodeString(299, 4920, 15);
        }
        public static string GetString300()
        {
            // One byte at 4935. As with the other one-byte entries, it decodes to a single
            // character only if that byte is a complete one-byte UTF-8 sequence.
            return StringCache[300] ?? DecodeString(300, 4935, 1);
        }
        public static string GetString301()
        {
            return StringCache[301] ?? DecodeString(301, 4936, 2);
        }
        public static string GetString302()
        {
            return StringCache[302] ?? DecodeString(302, 4938, 33);
        }
        public static string GetString303()
        {
            return StringCache[303] ?? DecodeString(303, 4971, 4);
        }
        public static string GetString304()
        {
            return StringCache[304] ?? DecodeString(304, 4975, 7);
        }
        public static string GetString305()
        {
            return StringCache[305] ?? DecodeString(305, 4982, 1);
        }
        public static string GetString306()
        {
            return StringCache[306] ?? DecodeString(306, 4983, 5);
        }
        /// <summary>
        /// From slot 307 on, long ranges of 55 to 75 bytes are interleaved with short ones. The
        /// layout rule is unchanged, for example 4988 + 67 = 5055 for slot 308.
        /// </summary>
        public static string GetString307()
        {
            return StringCache[307] ?? DecodeString(307, 4988, 67);
        }
        public static string GetString308()
        {
            return StringCache[308] ?? DecodeString(308, 5055, 5);
        }
        public static string GetString309()
        {
            return StringCache[309] ?? DecodeString(309, 5060, 57);
        }
        public static string GetString310()
        {
            return StringCache[310] ?? DecodeString(310, 5117, 9);
        }
        public static string GetString311()
        {
            return StringCache[311] ?? DecodeString(311, 5126, 61);
        }
        public static string GetString312()
        {
            return StringCache[312] ?? DecodeString(312, 5187, 6);
        }
        public static string GetString313()
        {
            return StringCache[313] ?? DecodeString(313, 5193, 3);
        }
        public static string GetString314()
        {
            return StringCache[314] ?? DecodeString(314, 5196, 58);
        }
        public static string GetString315()
        {
            return StringCache[315] ?? DecodeString(315, 5254, 4);
        }
        public static string GetString316()
        {
            return StringCache[316] ?? DecodeString(316, 5258, 64);
        }
        public static string GetString317()
        {
            return StringCache[317] ?? DecodeString(317, 5322, 7);
        }
        public static string GetString318()
        {
            return StringCache[318] ?? DecodeString(318, 5329, 69);
        }
        public static string GetString319()
        {
            return StringCache[319] ?? DecodeString(319, 5398, 4);
        }
        public static string GetString320()
        {
            return StringCache[320] ?? DecodeString(320, 5402, 55);
        }
        public static string GetString321()
        {
            return StringCache[321] ?? DecodeString(321, 5457, 7);
        }
        public static string GetString322()
        {
            return StringCache[322] ?? DecodeString(322, 5464, 58);
        }
        public static string GetString323()
        {
            return StringCache[323] ?? DecodeString(323, 5522, 13);
        }
        public static string GetString324()
        {
            // 75 bytes from 5535 to 5609, the longest range in this later part of the table. Slot
            // 325 starts at 5535 + 75 = 5610.
            return StringCache[324] ?? DecodeString(324, 5535, 75);
        }
        public static string GetString325()
        {
            return StringCache[325] ?? DecodeString(325, 5610, 4);
        }
        public static string GetString326()
        {
            return StringCache[326] ?? DecodeString(326, 5614, 56);
        }
        public static string GetString327()
        {
            return StringCache[327] ?? DecodeString(327, 5670, 8);
        }
        public static string GetString328()
        {
            return StringCache[328] ?? DecodeString(328, 5678, 31);
        }
        public static string GetString329()
        {
            return StringCache[329] ?? DecodeString(329, 5709, 11);
        }
        public static string GetString330()
        {
            return StringCache[330] ?? DecodeString(330, 5720, 5);
        }
        public static string GetString331()
        {
            return StringCache[331] ?? DecodeString(331, 5725, 32);
        }
        public static string GetString332()
        {
            return StringCache[332] ?? DecodeString(332, 5757, 16);
        }
        public static string GetString333()
        {
            return StringCache[333] ?? DecodeString(333, 5773, 21);
        }
        public static string GetString334()
        {
            return StringCache[334] ?? DecodeString(334, 5794, 16);
        }
        public static string GetString335()
        {
            return StringCache[335] ?? DecodeString(335, 5810, 17);
        }
        public static string GetString336()
        {
            return StringCache[336] ?? DecodeString(336, 5827, 6);
        }
        public static string GetString337()
        {
            return StringCache[337] ?? DecodeString(337, 5833, 46);
        }
        public static string GetString338()
        {
            return StringCache[338] ?? DecodeString(338, 5879, 10);
        }
        public static string GetString339()
        {
            return StringCache[339] ?? DecodeString(339, 5889, 16);
        }
        public static string GetString340()
        {
            return StringCache[340] ?? DecodeString(340, 5905, 4);
        }
        public static string GetString341()
        {
            return StringCache[341] ?? DecodeString(341, 5909, 4);
        }
        public static string GetString342()
        {
            // One byte at 5913, followed by 8 bytes at 5914 for slot 343.
            return StringCache[342] ?? DecodeString(342, 5913, 1);
        }
        public static string GetString343()
        {
            return StringCache[343] ?? DecodeString(343, 5914, 8);
        }
        public static string GetString344()
        {
            return StringCache[344] ?? DecodeString(344, 5922, 2);
        }
        public static string GetString345()
        {
            return StringCache[345] ?? DecodeString(345, 5924, 2);
        }
        public static string GetString346()
        {
            return StringCache[346] ?? DecodeString(346, 5926, 9);
        }
        public static string GetString347()
        {
            return StringCache[347] ?? DecodeString(347, 5935, 7);
        }
        /// <summary>
        /// Last entry: 21 bytes from 5942 to 5962. Since 5942 + 21 = 5963, the table reads 5963
        /// bytes in total. If StringData is shorter, this getter throws while earlier getters whose
        /// ranges still fit keep working. Index 348 is the last valid slot of the 349-element
        /// cache.
        /// </summary>
        public static string GetString348()
        {
            // Same lazy pattern as every other getter: the first call decodes and stores the
            // string, and later calls return slot 348 directly.
            return StringCache[348] ?? DecodeString(348, 5942, 21);
        }
    }
}
