/*
 * Builds one shared palette of System.Drawing colors on first use and hands it out through the
 * static CurrentColorTheme property. The getter creates it lazily by calling SetColorTheme with
 * the plan "em". That call constructs a ColorTheme whose constructor fills the fields through
 * InitEmColor. The instance is kept in a static field, so all callers share one object and see any
 * change made to its public fields. Calling Dispose on a ColorTheme only clears that cached
 * reference, and the next read of CurrentColorTheme builds a fresh instance with the same values.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using CalveTor.Global;

namespace CalveTor.UI.Base
{
    /// <summary>
    /// 颜色主题管理器
    /// </summary>
    public static class ColorThemeManager
    {
        /// <summary>
        /// Name of the plan last applied by SetColorTheme. It starts as null, which is why the
        /// getter resets it to an empty string before calling SetColorTheme, whose first step calls
        /// Equals on it.
        /// </summary>
        private static string _colorPlan;
        /// <summary>
        /// 获取当前颜色主题
        /// </summary>
        public static ColorTheme CurrentColorTheme
        {
            // Lazy getter: a new theme is built on the first read and again after Dispose has
            // cleared the cache, and any other read returns the same cached instance.
            get
            {
                if (currentColorTheme == null)
                {
                    // This reset is needed on both paths into this branch. On the first read
                    // _colorPlan is still null, so _colorPlan.Equals would throw
                    // NullReferenceException. After Dispose it still holds "em", so
                    // SetColorTheme("em") would skip the switch and the getter would return null.
                    _colorPlan = "";
                    // With the plan just cleared, the Equals check inside fails and a new
                    // ColorTheme("em") is stored in currentColorTheme.
                    SetColorTheme("em");
                }
                // Returns the shared instance rather than a private copy, so writes to its public
                // fields are visible to every other reader.
                return currentColorTheme;
            }
        }
        /// <summary>
        /// Cached theme shared by all callers. It is set only by SetColorTheme and cleared by
        /// ColorTheme.Dispose, which can reach this private static field because ColorTheme is
        /// nested inside this class.
        /// </summary>
        private static ColorTheme currentColorTheme = null;

        /// <summary>
        /// Switches the cached theme when the requested plan differs from the last one applied. It
        /// is private, and here it is only reached from the CurrentColorTheme getter, which makes
        /// _colorPlan non-null first.
        /// </summary>
        private static void SetColorTheme(string colorPlan)
        {
            // Asking for the same plan twice is a no-op: a second call with "em" after the first
            // leaves the existing instance in place instead of rebuilding it.
            if (!_colorPlan.Equals(colorPlan))
            {
                // The plan is recorded before the switch. An unrecognized name is therefore still
                // stored even though no theme is built for it, and currentColorTheme keeps its
                // previous value.
                _colorPlan = colorPlan;
                switch (_colorPlan)
                {
                    // The only recognized plan. Each time this case runs it replaces the cached
                    // instance with a newly built one, while references already held by callers
                    // keep the old object.
                    case "em":
                        currentColorTheme = new ColorTheme("em");
                        break;
                }
            }
        }

        /// <summary>
        /// Flat set of public, writable Color fields forming one palette. Values are set only in
        /// InitEmColor, and any field not reached there keeps the default Color value. Color is a
        /// value type, so reading a field copies the color.
        /// </summary>
        public class ColorTheme
        {
            /// <summary>
            /// The fields from here through ColorScrollArrowSelect are named by role; their values
            /// are assigned near the end of InitEmColor.
            /// </summary>
            public Color ColorBackground;
            public Color ColorText;
            public Color ColorScrollTrack;
            public Color ColorScrollThumbNormal1;
            public Color ColorScrollThumbNormal2;
            public Color ColorScrollThumbSelect1;
            public Color ColorScrollThumbSelect2;
            public Color ColorScrollBoardNormal;
            public Color ColorScrollBoardSelect;
            public Color ColorScrollArrowNormal;
            public Color ColorScrollArrowSelect;
            /// <summary>
            /// The value each remaining field holds comes from its assignment in InitEmColor. Most
            /// use three-argument FromArgb (red, green, blue, alpha 255), and a few use the
            /// four-argument form, which takes alpha first.
            /// </summary>
            public Color Color_66_66_66;
            public Color Color_72_72_72;
            public Color Color_56_56_56;
            public Color Color_194_194_194;
            public Color Color_73_73_73;
            public Color Color_179_179_179;
            public Color Color_135_135_135;
            public Color Color_57_57_57;
            public Color Color_210_210_210;
            public Color Color_119_119_119;
            public Color Color_222_222_222;
            public Color Color_58_58_58;
            public Color Color_235_235_235;
            public Color Color_223_223_223;
            public Color Color_249_108_37;
            public Color Color_215_218_220;
            public Color Color_153_153_153;
            public Color Color_255_255_255;
            public Color Color_243_243_243;
            public Color Color_42_42_42;
            public Color Color_112_112_112;
            public Color Color_245_245_245;
            public Color Color_221_221_221;
            public Color Color_103_103_103;
            public Color Color_203_203_203;
            public Color Color_166_166_166;
            public Color Color_101_101_101;
            public Color Color_156_156_156;
            public Color Color_140_140_140;
            public Color Color_138_138_138;
            public Color Color_214_214_214;
            public Color Color_249_107_39;
            public Color Color_131_131_131;
            public Color Color_239_239_239;
            public Color Color_189_189_189;
            public Color Color_255_255_255_120;
            public Color Color_243_243_243_120;
            public Color Color_131_131_131_120;
            public Color Color_73_73_73_120;
            public Color Color_247_247_247;
            public Color Color_217_217_217;
            public Color Color_70_70_70;
            public Color Color_83_83_83;
            public Color Color_238_238_238;
            public Color Color_172_172_172;
            public Color Color_232_232_232;
            public Color Color_79_135_222;
            public Color Color_154_154_154;
            public Color Color_145_145_145;
            public Color Color_110_110_110;
            public Color Color_236_236_236;
            public Color Color_237_237_237;
            public Color Color_218_218_218;
            public Color Color_242_242_242;
            public Color Color_230_230_230;
            public Color Color_226_226_226;
            public Color Color_201_201_201;
            public Color Color_171_171_171;
            public Color Color_169_169_169;
            public Color Color_224_224_224;
            public Color Color_134_134_134;
            public Color Color_0_0_0;
            public Color Color_0_24_255;
            public Color Color_253_253_253;
            public Color Color_150_150_150;
            public Color Color_175_175_175;
            public Color Color_81_81_81;
            public Color Color_220_220_220;
            public Color Color_120_120_120;
            public Color Color_114_114_114;
            public Color Color_51_51_51;
            public Color Color_80_80_80;
            public Color Color_233_71_9;
            public Color Color_200_200_200;
            public Color Color_117_117_117;
            public Color Color_244_109_19;
            public Color Color_202_78_78;
            public Color Color_240_240_240;
            public Color Color_160_160_160;
            public Color Color_163_163_163;
            public Color Color_162_162_162;
            public Color Color_74_74_74;
            public Color Color_250_250_250;
            public Color Color_84_30_1;
            public Color Color_82_168_255;
            public Color Color_68_68_68;
            public Color Color_215_215_215;
            public Color Color_255_0_0;
            public Color Color_0_0_0_100;
            public Color Color_255_151_0;
            public Color Color_0_127_0;
            public Color Color_255_255_204;
            public Color Color_222_0_0;
            public Color Color_21_127_0;
            public Color Color_245_98_1;
            public Color Color_67_67_67;
            public Color Color_224_204_204;
            public Color Color_207_224_204;
            public Color Color_235_236_239;
            public Color Color_214_54_54;
            public Color Color_49_116_194;
            public Color Color_229_229_229;
            public Color Color_102_150_226;
            public Color Color_0_120_215;
            public Color Color_223_0_0;
            public Color Color_252_139_37;
            public Color Color_250_140_42;
            public Color Color_236_70_70;
            public Color Color_73_180_136;
            public Color Color_133_121_197;
            public Color Color_234_84_145;
            public Color Color_35_188_220;
            public Color Color_249_111_111;
            public Color Color_67_153_207;
            public Color Color_212_166_54;
            public Color Color_217_43_213;
            public Color Color_235_254_254_254;
            public Color Color_255_82_82;
            public Color Color_253_217_204;
            public Color Color_51_153_255;
            public Color Color_8_54_84;
            public Color Color_9_75_117;
            public Color Color_254_198_102;
            public Color Color_9_75_117_0;
            public Color Color_8_54_84_0;
            public Color Color_89_127_152;
            public Color Color_137_137_137;
            public Color Color_131_132_134;
            public Color Color_243_191_101;
            public Color Color_182_182_182;
            public Color Color_74_134_206;
            public Color Color_226_232_242;
            public Color Color_208_215_227;
            public Color Color_91_145_210;
            public Color Color_92_146_211;
            public Color Color_79_143_220;
            public Color Color_99_157_227;
            public Color Color_128_195_242;
            public Color Color_211_225_246;
            public Color Color_0_243_249_255;
            public Color Color_217_224_234;
            public Color Color_102_102_102;
            public Color Color_126_243_249_255;
            public Color Color_97_152_211;
            public Color Color_208_208_208;
            public Color Color_246_246_246;
            public Color Color_233_233_233;
            public Color Color_147_147_147;
            public Color Color_255_102_0;
            public Color Color_40_249_59_59;
            public Color Color_75_154_181_228;

            /// <summary>
            /// Builds a palette for the given plan name. Only "em" fills the fields; any other
            /// string, including null, matches no case and leaves every field at its default Color
            /// value.
            /// </summary>
            public ColorTheme(string plan)
            {
                string str = plan;
                switch (str)
                {
                    case "em":
                        InitEmColor();
                        break;
                }
            }

            /// <summary>
            /// Each line is an independent assignment, so the order here differs from the
            /// declaration order without changing the result. Color.FromArgb with three arguments
            /// sets alpha to 255; with four arguments the first is alpha and the rest are red,
            /// green and blue.
            /// </summary>
            private void InitEmColor()
            {
                // Color.FromArgb throws ArgumentException when a component lies outside 0 to 255.
                // The catch logs it and stops, leaving every field not yet assigned at its default
                // value, while the theme object is still returned and cached.
                try
                {
                    // Four arguments, alpha first: alpha 75 over red 154, green 181, blue 228, a
                    // partly transparent color.
                    Color_75_154_181_228 = Color.FromArgb(75, 154, 181, 228);
                    // Alpha 40 over 249, 59, 59, mostly transparent.
                    Color_40_249_59_59 = Color.FromArgb(40, 249, 59, 59);
                    // Three arguments give an opaque color: alpha 255, red 255, green 102, blue 0.
                    Color_255_102_0 = Color.FromArgb(255, 102, 0);
                    Color_147_147_147 = Color.FromArgb(147, 147, 147);
                    Color_233_233_233 = Color.FromArgb(233, 233, 233);
                    Color_246_246_246 = Color.FromArgb(246, 246, 246);
                    Color_208_208_208 = Color.FromArgb(208, 208, 208);
                    Color_97_152_211 = Color.FromArgb(97, 152, 211);
                    Color_102_102_102 = Color.FromArgb(102, 102, 102);
                    Color_217_224_234 = Color.FromArgb(217, 224, 234);
                    // Alpha 0, so this color is fully transparent whatever its RGB values.
                    Color_0_243_249_255 = Color.FromArgb(0, 243, 249, 255);
                    // Alpha 200 over RGB 243, 249, 255.
                    Color_126_243_249_255 = Color.FromArgb(200, 243, 249, 255);
                    Color_211_225_246 = Color.FromArgb(211, 225, 246);
                    Color_128_195_242 = Color.FromArgb(128, 195, 242);
                    Color_99_157_227 = Color.FromArgb(99, 157, 227);
                    Color_79_143_220 = Color.FromArgb(79, 143, 220);
                    Color_92_146_211 = Color.FromArgb(92, 146, 211);
                    Color_91_145_210 = Color.FromArgb(91, 145, 210);
                    Color_208_215_227 = Color.FromArgb(208, 215, 227);
                    Color_226_232_242 = Color.FromArgb(226, 232, 242);
                    Color_182_182_182 = Color.FromArgb(182, 182, 182);
                    Color_137_137_137 = Color.FromArgb(137, 137, 137);
                    Color_131_132_134 = Color.FromArgb(131, 132, 134);
                    Color_243_191_101 = Color.FromArgb(243, 191, 101);
                    Color_51_153_255 = Color.FromArgb(51, 153, 255);
                    Color_253_217_204 = Color.FromArgb(253, 217, 204);
                    Color_255_82_82 = Color.FromArgb(255, 82, 82);
                    Color_252_139_37 = Color.FromArgb(252, 139, 37);
                    Color_250_140_42 = Color.FromArgb(250, 140, 42);
                    // The explicit alpha 255 here and on the following lines through
                    // Color_217_43_213 gives opaque colors, the same result as the three-argument
                    // form.
                    Color_236_70_70 = Color.FromArgb(255, 236, 70, 70);
                    Color_73_180_136 = Color.FromArgb(255, 73, 180, 136);
                    Color_133_121_197 = Color.FromArgb(255, 133, 121, 197);
                    Color_234_84_145 = Color.FromArgb(255, 234, 84, 145);
                    Color_35_188_220 = Color.FromArgb(255, 35, 188, 220);
                    Color_249_111_111 = Color.FromArgb(255, 249, 111, 111);
                    Color_67_153_207 = Color.FromArgb(255, 67, 153, 207);
                    Color_212_166_54 = Color.FromArgb(255, 212, 166, 54);
                    Color_217_43_213 = Color.FromArgb(255, 217, 43, 213);
                    // Alpha 235 over 254, 254, 254, a slightly translucent near-white.
                    Color_235_254_254_254 = Color.FromArgb(235, 254, 254, 254);
                    Color_223_0_0 = Color.FromArgb(223, 0, 0);
                    Color_0_120_215 = Color.FromArgb(0, 120, 215);
                    // Assigned opaque 229, 229, 229, the same value as the next field.
                    Color_102_150_226 = Color.FromArgb(229, 229, 229);
                    Color_229_229_229 = Color.FromArgb(229, 229, 229);
                    Color_49_116_194 = Color.FromArgb(49, 116, 194);
                    Color_214_54_54 = Color.FromArgb(214, 54, 54);
                    Color_235_236_239 = Color.FromArgb(235, 236, 239);
                    Color_207_224_204 = Color.FromArgb(207, 224, 204);
                    Color_224_204_204 = Color.FromArgb(224, 204, 204);
                    Color_67_67_67 = Color.FromArgb(67, 67, 67);
                    Color_222_0_0 = Color.FromArgb(222, 0, 0);
                    Color_21_127_0 = Color.FromArgb(21, 127, 0);
                    Color_245_98_1 = Color.FromArgb(245, 98, 1);
                    Color_255_255_204 = Color.FromArgb(255, 255, 204);
                    Color_0_127_0 = Color.FromArgb(0, 127, 0);
                    Color_255_151_0 = Color.FromArgb(255, 151, 0);
                    // Alpha 150 over black.
                    Color_0_0_0_100 = Color.FromArgb(150, 0, 0, 0);
                    Color_255_0_0 = Color.FromArgb(255, 0, 0);
                    Color_215_215_215 = Color.FromArgb(215, 215, 215);
                    Color_68_68_68 = Color.FromArgb(68, 68, 68);
                    Color_82_168_255 = Color.FromArgb(82, 168, 255);
                    Color_84_30_1 = Color.FromArgb(84, 30, 1);
                    Color_66_66_66 = Color.FromArgb(66, 66, 66);
                    Color_72_72_72 = Color.FromArgb(72, 72, 72);
                    Color_56_56_56 = Color.FromArgb(56, 56, 56);
                    Color_194_194_194 = Color.FromArgb(194, 194, 194);
                    Color_235_235_235 = Color.FromArgb(235, 235, 235);
                    Color_153_153_153 = Color.FromArgb(153, 153, 153);
                    Color_249_108_37 = Color.FromArgb(249, 108, 37);
                    Color_243_243_243 = Color.FromArgb(243, 243, 243);
                    Color_255_255_255 = Color.FromArgb(255, 255, 255);
                    Color_73_73_73 = Color.FromArgb(73, 73, 73);
                    Color_179_179_179 = Color.FromArgb(179, 179, 179);
                    Color_215_218_220 = Color.FromArgb(215, 218, 220);
                    Color_135_135_135 = Color.FromArgb(135, 135, 135);
                    Color_223_223_223 = Color.FromArgb(223, 223, 223);
                    Color_57_57_57 = Color.FromArgb(57, 57, 57);
                    Color_210_210_210 = Color.FromArgb(210, 210, 210);
                    Color_119_119_119 = Color.FromArgb(119, 119, 119);
                    Color_222_222_222 = Color.FromArgb(222, 222, 222);
                    Color_58_58_58 = Color.FromArgb(58, 58, 58);
                    Color_42_42_42 = Color.FromArgb(42, 42, 42);
                    Color_112_112_112 = Color.FromArgb(112, 112, 112);
                    Color_245_245_245 = Color.FromArgb(245, 245, 245);
                    Color_221_221_221 = Color.FromArgb(221, 221, 221);
                    Color_103_103_103 = Color.FromArgb(103, 103, 103);
                    Color_203_203_203 = Color.FromArgb(203, 203, 203);
                    Color_166_166_166 = Color.FromArgb(166, 166, 166);
                    Color_101_101_101 = Color.FromArgb(101, 101, 101);
                    Color_156_156_156 = Color.FromArgb(156, 156, 156);
                    Color_140_140_140 = Color.FromArgb(140, 140, 140);
                    Color_138_138_138 = Color.FromArgb(138, 138, 138);
                    Color_214_214_214 = Color.FromArgb(214, 214, 214);
                    Color_249_107_39 = Color.FromArgb(249, 107, 39);
                    Color_131_131_131 = Color.FromArgb(131, 131, 131);
                    Color_239_239_239 = Color.FromArgb(239, 239, 239);
                    Color_189_189_189 = Color.FromArgb(189, 189, 189);
                    // These three use alpha 120 over the given grey, leaving them partly
                    // transparent.
                    Color_255_255_255_120 = Color.FromArgb(120, 255, 255, 255);
                    Color_243_243_243_120 = Color.FromArgb(120, 243, 243, 243);
                    Color_131_131_131_120 = Color.FromArgb(120, 131, 131, 131);
                    Color_247_247_247 = Color.FromArgb(247, 247, 247);
                    Color_217_217_217 = Color.FromArgb(217, 217, 217);
                    Color_70_70_70 = Color.FromArgb(70, 70, 70);
                    Color_83_83_83 = Color.FromArgb(83, 83, 83);
                    Color_238_238_238 = Color.FromArgb(238, 238, 238);
                    Color_172_172_172 = Color.FromArgb(172, 172, 172);
                    Color_232_232_232 = Color.FromArgb(232, 232, 232);
                    Color_79_135_222 = Color.FromArgb(79, 135, 222);
                    Color_154_154_154 = Color.FromArgb(154, 154, 154);
                    Color_145_145_145 = Color.FromArgb(145, 145, 145);
                    Color_110_110_110 = Color.FromArgb(110, 110, 110);
                    Color_236_236_236 = Color.FromArgb(236, 236, 236);
                    Color_218_218_218 = Color.FromArgb(218, 218, 218);
                    Color_242_242_242 = Color.FromArgb(242, 242, 242);
                    Color_230_230_230 = Color.FromArgb(230, 230, 230);
                    Color_226_226_226 = Color.FromArgb(226, 226, 226);
                    Color_201_201_201 = Color.FromArgb(201, 201, 201);
                    Color_171_171_171 = Color.FromArgb(171, 171, 171);
                    Color_169_169_169 = Color.FromArgb(169, 169, 169);
                    Color_224_224_224 = Color.FromArgb(224, 224, 224);
                    Color_237_237_237 = Color.FromArgb(237, 237, 237);
                    Color_134_134_134 = Color.FromArgb(134, 134, 134);
                    // The argument order is alpha, red, green, blue, giving alpha 73 with red 73,
                    // green 73 and blue 120.
                    Color_73_73_73_120 = Color.FromArgb(73, 73, 73, 120);
                    Color_0_0_0 = Color.FromArgb(0, 0, 0);
                    Color_0_24_255 = Color.FromArgb(0, 24, 255);
                    Color_253_253_253 = Color.FromArgb(253, 253, 253);
                    Color_150_150_150 = Color.FromArgb(150, 150, 150);
                    Color_175_175_175 = Color.FromArgb(175, 175, 175);
                    Color_81_81_81 = Color.FromArgb(81, 81, 81);
                    Color_220_220_220 = Color.FromArgb(220, 220, 220);
                    Color_120_120_120 = Color.FromArgb(120, 120, 120);
                    Color_114_114_114 = Color.FromArgb(114, 114, 114);
                    Color_51_51_51 = Color.FromArgb(51, 51, 51);
                    Color_80_80_80 = Color.FromArgb(80, 80, 80);
                    Color_233_71_9 = Color.FromArgb(233, 71, 9);
                    Color_200_200_200 = Color.FromArgb(200, 200, 200);
                    Color_117_117_117 = Color.FromArgb(117, 117, 117);
                    Color_244_109_19 = Color.FromArgb(244, 109, 19);
                    // Assigned 244, 109, 19, the same value as Color_244_109_19 on the previous
                    // line.
                    Color_202_78_78 = Color.FromArgb(244, 109, 19);
                    Color_240_240_240 = Color.FromArgb(240, 240, 240);
                    Color_160_160_160 = Color.FromArgb(160, 160, 160);
                    Color_163_163_163 = Color.FromArgb(163, 163, 163);
                    Color_162_162_162 = Color.FromArgb(162, 162, 162);
                    Color_74_74_74 = Color.FromArgb(74, 74, 74);
                    Color_250_250_250 = Color.FromArgb(250, 250, 250);
                    // Background is grey 171 and text is near-black at 20, 20, 20. The scroll
                    // values below grow darker from the track (245, 245, 247) to the selected
                    // arrow (97, 100, 109).
                    ColorBackground = Color.FromArgb(171, 171, 171);
                    ColorText = Color.FromArgb(20, 20, 20);
                    ColorScrollTrack = Color.FromArgb(245, 245, 247);
                    // The normal and select thumb pairs share the first value 233, 234, 237 and
                    // differ in the second: 213, 214, 220 versus 184, 186, 195.
                    ColorScrollThumbNormal1 = Color.FromArgb(233, 234, 237);
                    ColorScrollThumbNormal2 = Color.FromArgb(213, 214, 220);
                    ColorScrollThumbSelect1 = Color.FromArgb(233, 234, 237);
                    ColorScrollThumbSelect2 = Color.FromArgb(184, 186, 195);
                    ColorScrollBoardNormal = Color.FromArgb(169, 172, 181);
                    ColorScrollBoardSelect = Color.FromArgb(147, 150, 158);
                    ColorScrollArrowNormal = Color.FromArgb(128, 131, 143);
                    ColorScrollArrowSelect = Color.FromArgb(97, 100, 109);
                    Color_8_54_84 = Color.FromArgb(8, 54, 84);
                    Color_9_75_117 = Color.FromArgb(9, 75, 117);
                    Color_254_198_102 = Color.FromArgb(254, 198, 102);
                    // Alpha 0 over 254, 198, 102, so fully transparent.
                    Color_9_75_117_0 = Color.FromArgb(0, 254, 198, 102);
                    // Alpha 0 over 8, 54, 84, also fully transparent.
                    Color_8_54_84_0 = Color.FromArgb(0, 8, 54, 84);
                    Color_89_127_152 = Color.FromArgb(89, 127, 152);
                    Color_74_134_206 = Color.FromArgb(74, 134, 206);
                }
                catch (Exception ex)
                {
                    // Only the exception message is logged, not the stack. The caller is not told,
                    // and CurrentColorTheme still returns the partly filled instance.
                    LogUtility.LogMessage("color初始化失败，" + ex.Message);
                }
            }

            /// <summary>
            /// Clears the static cache in ColorThemeManager rather than anything inside this
            /// instance, so the fields stay readable. The next CurrentColorTheme read builds and
            /// caches a new theme. Calling it on any ColorTheme instance, not only the cached one,
            /// clears the cache.
            /// </summary>
            public void Dispose()
            {
                currentColorTheme = null;
            }
        }
    }
}
