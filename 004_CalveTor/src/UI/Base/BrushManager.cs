/*
 * Hands out shared SolidBrush objects for painting code, one for each colour property of
 * ColorThemeManager.CurrentColorTheme, and builds each brush only when its property is first read.
 * Every public property pairs with a private static field of the same name that starts with a
 * lower-case letter. The getter returns that field when it is set. When it is not set, the getter
 * builds a brush from the matching Color_ property of the current theme, stores it and returns it.
 * The fields are the only state, and every caller shares them for as long as the type is loaded. A
 * brush reads the theme once, on its first read, so later theme changes do not reach brushes that
 * were already built.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Drawing.Text;
using EmSecuAsst;


using System.Drawing.Drawing2D;
using System.Windows.Forms.VisualStyles;
using System.Web;


namespace CalveTor.UI.Base
{
    /// <summary>
    /// The class is static, so it has no instances and no constructor. Its state is the private
    /// fields below, which start out null like any static reference field, so no brush exists until
    /// its property is first read. No member here disposes a brush or clears a field, so a brush,
    /// once built, stays referenced for as long as the type is.
    /// </summary>
    public static class BrushManager
    {
        #region  缓存的SolidBrush

        /// <summary>
        /// Holds the brush for Brush_75_154_181_228. The field is private and is written only
        /// inside its getter. Once set, it keeps that one SolidBrush object, because nothing in the
        /// class sets it back to null.
        /// </summary>
        private static SolidBrush brush_75_154_181_228;
        private static SolidBrush brush_40_249_59_59;
        private static SolidBrush brush_255_102_0;
        private static SolidBrush brush_233_233_233;
        private static SolidBrush brush_246_246_246;
        private static SolidBrush brush_208_208_208;
        private static SolidBrush brush_97_152_211;
        private static SolidBrush brush_102_102_102;
        private static SolidBrush brush_217_224_234;
        /// <summary>
        /// brush_0_243_249_255 and brush_126_243_249_255 are unrelated slots with separate getters.
        /// Filling one leaves the other null until its own property is read.
        /// </summary>
        private static SolidBrush brush_0_243_249_255;
        private static SolidBrush brush_126_243_249_255;
        private static SolidBrush brush_211_225_246;
        private static SolidBrush brush_99_157_227;
        private static SolidBrush brush_79_143_220;
        private static SolidBrush brush_92_146_211;
        private static SolidBrush brush_226_232_242;
        private static SolidBrush brush_74_134_206;
        private static SolidBrush brush_182_182_182;
        private static SolidBrush brush_137_137_137;
        private static SolidBrush brush_131_132_134;
        private static SolidBrush brush_243_191_101;
        private static SolidBrush brush_0_120_215;
        private static SolidBrush brush_8_54_84_0;
        private static SolidBrush brush_9_75_117_0;
        private static SolidBrush brush_254_198_102;
        private static SolidBrush brush_8_54_84;
        private static SolidBrush brush_9_75_117;
        private static SolidBrush brush_73_73_73;
        /// <summary>
        /// brush_73_73_73_120 is its own field beside brush_73_73_73, with its own getter and its
        /// own theme colour. Reading Brush_73_73_73 does nothing to this one.
        /// </summary>
        private static SolidBrush brush_73_73_73_120;
        private static SolidBrush brush_179_179_179;
        private static SolidBrush brush_223_223_223;
        private static SolidBrush brush_235_235_235;
        private static SolidBrush brush_135_135_135;
        private static SolidBrush brush_249_108_37;
        private static SolidBrush brush_72_72_72;
        private static SolidBrush brush_243_243_243;
        private static SolidBrush brush_255_255_255;
        private static SolidBrush brush_194_194_194;
        private static SolidBrush brush_210_210_210;
        private static SolidBrush brush_119_119_119;
        private static SolidBrush brush_222_222_222;
        private static SolidBrush brush_56_56_56;
        private static SolidBrush brush_57_57_57;
        private static SolidBrush brush_42_42_42;
        private static SolidBrush brush_112_112_112;
        private static SolidBrush brush_245_245_245;
        private static SolidBrush brush_203_203_203;
        private static SolidBrush brush_166_166_166;
        private static SolidBrush brush_138_138_138;
        private static SolidBrush brush_101_101_101;
        private static SolidBrush brush_214_214_214;
        private static SolidBrush brush_249_107_39;
        private static SolidBrush brush_131_131_131;
        private static SolidBrush brush_239_239_239;
        private static SolidBrush brush_255_255_255_120;
        private static SolidBrush brush_243_243_243_120;
        private static SolidBrush brush_131_131_131_120;
        private static SolidBrush brush_247_247_247;
        private static SolidBrush brush_217_217_217;
        private static SolidBrush brush_70_70_70;
        private static SolidBrush brush_83_83_83;
        private static SolidBrush brush_238_238_238;
        private static SolidBrush brush_172_172_172;
        private static SolidBrush brush_232_232_232;
        private static SolidBrush brush_79_135_222;
        private static SolidBrush brush_154_154_154;
        private static SolidBrush brush_236_236_236;
        private static SolidBrush brush_224_224_224;
        private static SolidBrush brush_0_0_0;
        private static SolidBrush brush_0_24_255;
        private static SolidBrush brush_253_253_253;
        private static SolidBrush brush_81_81_81;
        private static SolidBrush brush_220_220_220;
        private static SolidBrush brush_120_120_120;
        private static SolidBrush brush_80_80_80;
        private static SolidBrush brush_233_71_9;
        private static SolidBrush brush_200_200_200;
        private static SolidBrush brush_117_117_117;
        private static SolidBrush brush_244_109_19;
        private static SolidBrush brush_202_78_78;
        private static SolidBrush brush_240_240_240;
        private static SolidBrush brush_84_30_1;
        private static SolidBrush brush_82_168_255;
        private static SolidBrush brush_68_68_68;
        private static SolidBrush brush_230_230_230;
        private static SolidBrush brush_215_215_215;
        private static SolidBrush brush_255_0_0;
        private static SolidBrush brush_0_0_0_100;
        private static SolidBrush brush_255_151_0;
        private static SolidBrush brush_0_127_0;
        private static SolidBrush brush_255_255_204;
        private static SolidBrush brush_222_0_0;
        private static SolidBrush brush_21_127_0;
        private static SolidBrush brush_245_98_1;
        private static SolidBrush brush_67_67_67;
        private static SolidBrush brush_224_204_204;
        private static SolidBrush brush_207_224_204;
        private static SolidBrush brush_235_236_239;
        private static SolidBrush brush_214_54_54;
        private static SolidBrush brush_49_116_194;
        private static SolidBrush brush_229_229_229;
        private static SolidBrush brush_102_150_226;
        private static SolidBrush brush_103_103_103;
        private static SolidBrush brush_252_139_37;
        private static SolidBrush brush_51_51_51;
        private static SolidBrush brush_250_140_42;
        private static SolidBrush brush_236_70_70;
        private static SolidBrush brush_73_180_136;
        private static SolidBrush brush_133_121_197;
        private static SolidBrush brush_234_84_145;
        private static SolidBrush brush_35_188_220;
        private static SolidBrush brush_249_111_111;
        private static SolidBrush brush_67_153_207;
        private static SolidBrush brush_212_166_54;
        private static SolidBrush brush_217_43_213;
        private static SolidBrush brush_235_254_254_254;
        private static SolidBrush brush_253_217_204;
        private static SolidBrush brush_250_250_250;
        private static SolidBrush brush_169_169_169;
        /// <summary>
        /// This is the last backing field. A new brush needs a field here and a getter below that
        /// reads a matching Color_ property. The theme type has to declare that property, or the
        /// getter will not compile.
        /// </summary>
        private static SolidBrush brush_51_153_255;

        /// <summary>
        /// The lazy pattern shared by the getters below works like this. On the first read,
        /// brush_75_154_181_228 is null, so the right side of ?? runs. It reads
        /// Color_75_154_181_228 from ColorThemeManager.CurrentColorTheme, wraps it in a new
        /// SolidBrush and stores it in the field, and the value of the assignment is what gets
        /// returned. A second read finds the field set and returns that same object without
        /// touching the theme.
        /// </summary>
        public static SolidBrush Brush_75_154_181_228
        {
            get { return brush_75_154_181_228 ?? (brush_75_154_181_228 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_75_154_181_228)); }
        }
        /// <summary>
        /// The getter returns the stored object itself, so every caller shares Brush_40_249_59_59.
        /// A caller that disposes it leaves later readers with a disposed brush, because the getter
        /// only tests the field for null and would hand the disposed object back.
        /// </summary>
        public static SolidBrush Brush_40_249_59_59
        {
            get { return brush_40_249_59_59 ?? (brush_40_249_59_59 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_40_249_59_59)); }
        }
        /// <summary>
        /// The getter does not copy the brush, so a caller that sets Color on the SolidBrush
        /// returned here changes what every other user of Brush_255_102_0 paints with.
        /// </summary>
        public static SolidBrush Brush_255_102_0
        {
            get { return brush_255_102_0 ?? (brush_255_102_0 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_255_102_0)); }
        }
        /// <summary>
        /// Suppose ColorThemeManager.CurrentColorTheme is null on the first read. The access to
        /// Color_233_233_233 then throws a NullReferenceException before the assignment runs, so
        /// brush_233_233_233 stays null and the next read asks the theme again.
        /// </summary>
        public static SolidBrush Brush_233_233_233
        {
            get { return brush_233_233_233 ?? (brush_233_233_233 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_233_233_233)); }
        }
        public static SolidBrush Brush_246_246_246
        {
            get { return brush_246_246_246 ?? (brush_246_246_246 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_246_246_246)); }
        }
        /// <summary>
        /// Example of theme timing: read Brush_208_208_208 while the current theme is A, and the
        /// brush takes A's Color_208_208_208. If CurrentColorTheme later returns theme B, the field
        /// is already non-null, so the next read still returns the brush with A's colour.
        /// </summary>
        public static SolidBrush Brush_208_208_208
        {
            get { return brush_208_208_208 ?? (brush_208_208_208 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_208_208_208)); }
        }
        public static SolidBrush Brush_97_152_211
        {
            get { return brush_97_152_211 ?? (brush_97_152_211 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_97_152_211)); }
        }
        public static SolidBrush Brush_102_102_102
        {
            get { return brush_102_102_102 ?? (brush_102_102_102 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_102_102_102)); }
        }
        public static SolidBrush Brush_217_224_234
        {
            get { return brush_217_224_234 ?? (brush_217_224_234 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_217_224_234)); }
        }
        /// <summary>
        /// This property reads Color_0_243_249_255, and Brush_126_243_249_255 reads
        /// Color_126_243_249_255. Their caches are separate, so the two brushes can hold different
        /// colours even though the ends of their names match.
        /// </summary>
        public static SolidBrush Brush_0_243_249_255
        {
            get { return brush_0_243_249_255 ?? (brush_0_243_249_255 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_0_243_249_255)); }
        }
        public static SolidBrush Brush_126_243_249_255
        {
            get { return brush_126_243_249_255 ?? (brush_126_243_249_255 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_126_243_249_255)); }
        }
        public static SolidBrush Brush_211_225_246
        {
            get { return brush_211_225_246 ?? (brush_211_225_246 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_211_225_246)); }
        }
        public static SolidBrush Brush_99_157_227
        {
            get { return brush_99_157_227 ?? (brush_99_157_227 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_99_157_227)); }
        }
        public static SolidBrush Brush_79_143_220
        {
            get { return brush_79_143_220 ?? (brush_79_143_220 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_79_143_220)); }
        }
        public static SolidBrush Brush_92_146_211
        {
            get { return brush_92_146_211 ?? (brush_92_146_211 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_92_146_211)); }
        }
        public static SolidBrush Brush_226_232_242
        {
            get { return brush_226_232_242 ?? (brush_226_232_242 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_226_232_242)); }
        }
        public static SolidBrush Brush_74_134_206
        {
            get { return brush_74_134_206 ?? (brush_74_134_206 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_74_134_206)); }
        }
        public static SolidBrush Brush_182_182_182
        {
            get { return brush_182_182_182 ?? (brush_182_182_182 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_182_182_182)); }
        }
        /// <summary>
        /// After the first read, this getter costs one static field load and a null test, with no
        /// allocation and no theme lookup. Painting code can therefore read it on every paint call
        /// without building new brushes.
        /// </summary>
        public static SolidBrush Brush_137_137_137
        {
            get { return brush_137_137_137 ?? (brush_137_137_137 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_137_137_137)); }
        }
        public static SolidBrush Brush_131_132_134
        {
            get { return brush_131_132_134 ?? (brush_131_132_134 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_131_132_134)); }
        }
        public static SolidBrush Brush_243_191_101
        {
            get { return brush_243_191_101 ?? (brush_243_191_101 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_243_191_101)); }
        }
        public static SolidBrush Brush_0_120_215
        {
            get { return brush_0_120_215 ?? (brush_0_120_215 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_0_120_215)); }
        }
        /// <summary>
        /// Brush_8_54_84_0 and Brush_8_54_84 below are separate properties, each with its own field
        /// and its own theme colour. Which one a caller reads decides which theme property it
        /// paints with.
        /// </summary>
        public static SolidBrush Brush_8_54_84_0
        {
            get { return brush_8_54_84_0 ?? (brush_8_54_84_0 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_8_54_84_0)); }
        }
        public static SolidBrush Brush_9_75_117_0
        {
            get { return brush_9_75_117_0 ?? (brush_9_75_117_0 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_9_75_117_0)); }
        }
        public static SolidBrush Brush_254_198_102
        {
            get { return brush_254_198_102 ?? (brush_254_198_102 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_254_198_102)); }
        }
        public static SolidBrush Brush_8_54_84
        {
            get { return brush_8_54_84 ?? (brush_8_54_84 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_8_54_84)); }
        }
        public static SolidBrush Brush_9_75_117
        {
            get { return brush_9_75_117 ?? (brush_9_75_117 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_9_75_117)); }
        }
        public static SolidBrush Brush_73_73_73
        {
            get { return brush_73_73_73 ?? (brush_73_73_73 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_73_73_73)); }
        }
        /// <summary>
        /// This getter pairs with Color_73_73_73_120 in the theme, not with Color_73_73_73. The
        /// cache slot is chosen by the field used in the getter, not by the numbers in the name.
        /// </summary>
        public static SolidBrush Brush_73_73_73_120
        {
            get { return brush_73_73_73_120 ?? (brush_73_73_73_120 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_73_73_73_120)); }
        }
        public static SolidBrush Brush_179_179_179
        {
            get { return brush_179_179_179 ?? (brush_179_179_179 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_179_179_179)); }
        }
        public static SolidBrush Brush_223_223_223
        {
            get { return brush_223_223_223 ?? (brush_223_223_223 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_223_223_223)); }
        }
        public static SolidBrush Brush_235_235_235
        {
            get { return brush_235_235_235 ?? (brush_235_235_235 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_235_235_235)); }
        }
        public static SolidBrush Brush_135_135_135
        {
            get { return brush_135_135_135 ?? (brush_135_135_135 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_135_135_135)); }
        }
        public static SolidBrush Brush_249_108_37
        {
            get { return brush_249_108_37 ?? (brush_249_108_37 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_249_108_37)); }
        }
        public static SolidBrush Brush_72_72_72
        {
            get { return brush_72_72_72 ?? (brush_72_72_72 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_72_72_72)); }
        }
        public static SolidBrush Brush_243_243_243
        {
            get { return brush_243_243_243 ?? (brush_243_243_243 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_243_243_243)); }
        }
        /// <summary>
        /// Brush_255_255_255 takes whatever Color_255_255_255 the theme returns. The getter does
        /// not compare that colour with anything or build it from the numbers in its name, so the
        /// theme alone decides the colour.
        /// </summary>
        public static SolidBrush Brush_255_255_255
        {
            get { return brush_255_255_255 ?? (brush_255_255_255 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_255_255_255)); }
        }
        public static SolidBrush Brush_194_194_194
        {
            get { return brush_194_194_194 ?? (brush_194_194_194 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_194_194_194)); }
        }
        public static SolidBrush Brush_210_210_210
        {
            get { return brush_210_210_210 ?? (brush_210_210_210 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_210_210_210)); }
        }
        public static SolidBrush Brush_119_119_119
        {
            get { return brush_119_119_119 ?? (brush_119_119_119 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_119_119_119)); }
        }
        public static SolidBrush Brush_222_222_222
        {
            get { return brush_222_222_222 ?? (brush_222_222_222 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_222_222_222)); }
        }
        public static SolidBrush Brush_56_56_56
        {
            get { return brush_56_56_56 ?? (brush_56_56_56 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_56_56_56)); }
        }
        public static SolidBrush Brush_57_57_57
        {
            get { return brush_57_57_57 ?? (brush_57_57_57 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_57_57_57)); }
        }
        public static SolidBrush Brush_42_42_42
        {
            get { return brush_42_42_42 ?? (brush_42_42_42 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_42_42_42)); }
        }
        public static SolidBrush Brush_112_112_112
        {
            get { return brush_112_112_112 ?? (brush_112_112_112 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_112_112_112)); }
        }
        public static SolidBrush Brush_245_245_245
        {
            get { return brush_245_245_245 ?? (brush_245_245_245 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_245_245_245)); }
        }
        public static SolidBrush Brush_203_203_203
        {
            get { return brush_203_203_203 ?? (brush_203_203_203 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_203_203_203)); }
        }
        public static SolidBrush Brush_166_166_166
        {
            get { return brush_166_166_166 ?? (brush_166_166_166 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_166_166_166)); }
        }
        public static SolidBrush Brush_138_138_138
        {
            get { return brush_138_138_138 ?? (brush_138_138_138 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_138_138_138)); }
        }
        public static SolidBrush Brush_101_101_101
        {
            get { return brush_101_101_101 ?? (brush_101_101_101 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_101_101_101)); }
        }
        public static SolidBrush Brush_214_214_214
        {
            get { return brush_214_214_214 ?? (brush_214_214_214 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_214_214_214)); }
        }
        public static SolidBrush Brush_249_107_39
        {
            get { return brush_249_107_39 ?? (brush_249_107_39 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_249_107_39)); }
        }
        public static SolidBrush Brush_131_131_131
        {
            get { return brush_131_131_131 ?? (brush_131_131_131 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_131_131_131)); }
        }
        public static SolidBrush Brush_239_239_239
        {
            get { return brush_239_239_239 ?? (brush_239_239_239 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_239_239_239)); }
        }
        /// <summary>
        /// Brush_255_255_255_120, Brush_243_243_243_120 and Brush_131_131_131_120 each read their
        /// own _120 theme property. They share nothing with the brushes whose names lack the
        /// suffix.
        /// </summary>
        public static SolidBrush Brush_255_255_255_120
        {
            get { return brush_255_255_255_120 ?? (brush_255_255_255_120 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_255_255_255_120)); }
        }
        public static SolidBrush Brush_243_243_243_120
        {
            get { return brush_243_243_243_120 ?? (brush_243_243_243_120 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_243_243_243_120)); }
        }
        public static SolidBrush Brush_131_131_131_120
        {
            get { return brush_131_131_131_120 ?? (brush_131_131_131_120 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_131_131_131_120)); }
        }
        public static SolidBrush Brush_247_247_247
        {
            get { return brush_247_247_247 ?? (brush_247_247_247 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_247_247_247)); }
        }
        public static SolidBrush Brush_217_217_217
        {
            get { return brush_217_217_217 ?? (brush_217_217_217 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_217_217_217)); }
        }
        public static SolidBrush Brush_70_70_70
        {
            get { return brush_70_70_70 ?? (brush_70_70_70 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_70_70_70)); }
        }
        /// <summary>
        /// The colour in Brush_83_83_83 is fixed when the brush is first built. SolidBrush stores
        /// the Color it was given, and Color is a value type, so the brush does not see later
        /// changes the theme makes to that property.
        /// </summary>
        public static SolidBrush Brush_83_83_83
        {
            get { return brush_83_83_83 ?? (brush_83_83_83 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_83_83_83)); }
        }
        public static SolidBrush Brush_238_238_238
        {
            get { return brush_238_238_238 ?? (brush_238_238_238 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_238_238_238)); }
        }
        public static SolidBrush Brush_172_172_172
        {
            get { return brush_172_172_172 ?? (brush_172_172_172 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_172_172_172)); }
        }
        public static SolidBrush Brush_232_232_232
        {
            get { return brush_232_232_232 ?? (brush_232_232_232 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_232_232_232)); }
        }
        public static SolidBrush Brush_79_135_222
        {
            get { return brush_79_135_222 ?? (brush_79_135_222 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_79_135_222)); }
        }
        public static SolidBrush Brush_154_154_154
        {
            get { return brush_154_154_154 ?? (brush_154_154_154 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_154_154_154)); }
        }
        public static SolidBrush Brush_236_236_236
        {
            get { return brush_236_236_236 ?? (brush_236_236_236 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_236_236_236)); }
        }
        public static SolidBrush Brush_224_224_224
        {
            get { return brush_224_224_224 ?? (brush_224_224_224 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_224_224_224)); }
        }
        /// <summary>
        /// Trace for a fresh process: brush_0_0_0 starts null, so the first read builds a brush
        /// from CurrentColorTheme.Color_0_0_0. Reads two and three return the object built by read
        /// one.
        /// </summary>
        public static SolidBrush Brush_0_0_0
        {
            get { return brush_0_0_0 ?? (brush_0_0_0 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_0_0_0)); }
        }
        public static SolidBrush Brush_0_24_255
        {
            get { return brush_0_24_255 ?? (brush_0_24_255 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_0_24_255)); }
        }
        public static SolidBrush Brush_253_253_253
        {
            get { return brush_253_253_253 ?? (brush_253_253_253 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_253_253_253)); }
        }
        public static SolidBrush Brush_81_81_81
        {
            get { return brush_81_81_81 ?? (brush_81_81_81 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_81_81_81)); }
        }
        public static SolidBrush Brush_220_220_220
        {
            get { return brush_220_220_220 ?? (brush_220_220_220 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_220_220_220)); }
        }
        public static SolidBrush Brush_120_120_120
        {
            get { return brush_120_120_120 ?? (brush_120_120_120 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_120_120_120)); }
        }
        public static SolidBrush Brush_80_80_80
        {
            get { return brush_80_80_80 ?? (brush_80_80_80 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_80_80_80)); }
        }
        /// <summary>
        /// Brush_233_71_9 builds nothing until a caller reads it, so a brush that no painting code
        /// reads is never created.
        /// </summary>
        public static SolidBrush Brush_233_71_9
        {
            get { return brush_233_71_9 ?? (brush_233_71_9 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_233_71_9)); }
        }
        public static SolidBrush Brush_200_200_200
        {
            get { return brush_200_200_200 ?? (brush_200_200_200 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_200_200_200)); }
        }
        public static SolidBrush Brush_117_117_117
        {
            get { return brush_117_117_117 ?? (brush_117_117_117 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_117_117_117)); }
        }
        public static SolidBrush Brush_244_109_19
        {
            get { return brush_244_109_19 ?? (brush_244_109_19 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_244_109_19)); }
        }
        public static SolidBrush Brush_202_78_78
        {
            get { return brush_202_78_78 ?? (brush_202_78_78 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_202_78_78)); }
        }
        public static SolidBrush Brush_240_240_240
        {
            get { return brush_240_240_240 ?? (brush_240_240_240 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_240_240_240)); }
        }
        public static SolidBrush Brush_84_30_1
        {
            get { return brush_84_30_1 ?? (brush_84_30_1 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_84_30_1)); }
        }
        public static SolidBrush Brush_82_168_255
        {
            get { return brush_82_168_255 ?? (brush_82_168_255 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_82_168_255)); }
        }
        public static SolidBrush Brush_68_68_68
        {
            get { return brush_68_68_68 ?? (brush_68_68_68 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_68_68_68)); }
        }
        public static SolidBrush Brush_230_230_230
        {
            get { return brush_230_230_230 ?? (brush_230_230_230 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_230_230_230)); }
        }
        public static SolidBrush Brush_215_215_215
        {
            get { return brush_215_215_215 ?? (brush_215_215_215 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_215_215_215)); }
        }
        public static SolidBrush Brush_255_0_0
        {
            get { return brush_255_0_0 ?? (brush_255_0_0 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_255_0_0)); }
        }
        /// <summary>
        /// Brush_0_0_0_100 is separate from Brush_0_0_0. Its field fills on the first read of this
        /// property and not when Brush_0_0_0 is read.
        /// </summary>
        public static SolidBrush Brush_0_0_0_100
        {
            get { return brush_0_0_0_100 ?? (brush_0_0_0_100 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_0_0_0_100)); }
        }
        public static SolidBrush Brush_255_151_0
        {
            get { return brush_255_151_0 ?? (brush_255_151_0 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_255_151_0)); }
        }
        public static SolidBrush Brush_0_127_0
        {
            get { return brush_0_127_0 ?? (brush_0_127_0 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_0_127_0)); }
        }
        public static SolidBrush Brush_255_255_204
        {
            get { return brush_255_255_204 ?? (brush_255_255_204 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_255_255_204)); }
        }
        /// <summary>
        /// If new SolidBrush throws, the exception leaves the getter before the store, so no
        /// half-built brush is cached. brush_222_0_0 stays null and the next read tries again.
        /// </summary>
        public static SolidBrush Brush_222_0_0
        {
            get { return brush_222_0_0 ?? (brush_222_0_0 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_222_0_0)); }
        }
        public static SolidBrush Brush_21_127_0
        {
            get { return brush_21_127_0 ?? (brush_21_127_0 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_21_127_0)); }
        }
        public static SolidBrush Brush_245_98_1
        {
            get { return brush_245_98_1 ?? (brush_245_98_1 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_245_98_1)); }
        }
        public static SolidBrush Brush_67_67_67
        {
            get { return brush_67_67_67 ?? (brush_67_67_67 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_67_67_67)); }
        }
        public static SolidBrush Brush_224_204_204
        {
            get { return brush_224_204_204 ?? (brush_224_204_204 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_224_204_204)); }
        }
        public static SolidBrush Brush_207_224_204
        {
            get { return brush_207_224_204 ?? (brush_207_224_204 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_207_224_204)); }
        }
        public static SolidBrush Brush_235_236_239
        {
            get { return brush_235_236_239 ?? (brush_235_236_239 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_235_236_239)); }
        }
        public static SolidBrush Brush_214_54_54
        {
            get { return brush_214_54_54 ?? (brush_214_54_54 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_214_54_54)); }
        }
        /// <summary>
        /// The getter does no work of its own beyond the null test. The colour of Brush_49_116_194
        /// comes from the theme's Color_49_116_194, so changes to that colour belong in the theme
        /// and not here.
        /// </summary>
        public static SolidBrush Brush_49_116_194
        {
            get { return brush_49_116_194 ?? (brush_49_116_194 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_49_116_194)); }
        }
        public static SolidBrush Brush_229_229_229
        {
            get { return brush_229_229_229 ?? (brush_229_229_229 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_229_229_229)); }
        }
        public static SolidBrush Brush_102_150_226
        {
            get { return brush_102_150_226 ?? (brush_102_150_226 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_102_150_226)); }
        }
        public static SolidBrush Brush_103_103_103
        {
            get { return brush_103_103_103 ?? (brush_103_103_103 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_103_103_103)); }
        }
        public static SolidBrush Brush_252_139_37
        {
            get { return brush_252_139_37 ?? (brush_252_139_37 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_252_139_37)); }
        }
        public static SolidBrush Brush_51_51_51
        {
            get { return brush_51_51_51 ?? (brush_51_51_51 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_51_51_51)); }
        }
        /// <summary>
        /// When several drawing calls read Brush_250_140_42, they all draw with one GDI+ brush
        /// object instead of creating one per call. For the same reason, none of them should wrap
        /// it in a using block.
        /// </summary>
        public static SolidBrush Brush_250_140_42
        {
            get { return brush_250_140_42 ?? (brush_250_140_42 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_250_140_42)); }
        }
        public static SolidBrush Brush_236_70_70
        {
            get { return brush_236_70_70 ?? (brush_236_70_70 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_236_70_70)); }
        }
        public static SolidBrush Brush_73_180_136
        {
            get { return brush_73_180_136 ?? (brush_73_180_136 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_73_180_136)); }
        }
        public static SolidBrush Brush_133_121_197
        {
            get { return brush_133_121_197 ?? (brush_133_121_197 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_133_121_197)); }
        }
        public static SolidBrush Brush_234_84_145
        {
            get { return brush_234_84_145 ?? (brush_234_84_145 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_234_84_145)); }
        }
        public static SolidBrush Brush_35_188_220
        {
            get { return brush_35_188_220 ?? (brush_35_188_220 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_35_188_220)); }
        }
        public static SolidBrush Brush_249_111_111
        {
            get { return brush_249_111_111 ?? (brush_249_111_111 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_249_111_111)); }
        }
        public static SolidBrush Brush_67_153_207
        {
            get { return brush_67_153_207 ?? (brush_67_153_207 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_67_153_207)); }
        }
        /// <summary>
        /// Brush_212_166_54 follows the same read-once rule: the theme property is consulted only
        /// on the read that finds brush_212_166_54 null.
        /// </summary>
        public static SolidBrush Brush_212_166_54
        {
            get { return brush_212_166_54 ?? (brush_212_166_54 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_212_166_54)); }
        }
        public static SolidBrush Brush_217_43_213
        {
            get { return brush_217_43_213 ?? (brush_217_43_213 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_217_43_213)); }
        }
        /// <summary>
        /// Brush_235_254_254_254 reads Color_235_254_254_254 once. From then on the stored brush
        /// keeps that colour, including any alpha it carries, for every caller.
        /// </summary>
        public static SolidBrush Brush_235_254_254_254
        {
            get { return brush_235_254_254_254 ?? (brush_235_254_254_254 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_235_254_254_254)); }
        }
        public static SolidBrush Brush_253_217_204
        {
            get { return brush_253_217_204 ?? (brush_253_217_204 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_253_217_204)); }
        }
        public static SolidBrush Brush_250_250_250
        {
            get { return brush_250_250_250 ?? (brush_250_250_250 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_250_250_250)); }
        }
        public static SolidBrush Brush_169_169_169
        {
            get { return brush_169_169_169 ?? (brush_169_169_169 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_169_169_169)); }
        }
        /// <summary>
        /// This is the final getter. The field name has to be the same on both sides of ?? and in
        /// the assignment. If the getter tested one field and stored into another, it would build a
        /// new brush on every read and never return the stored one.
        /// </summary>
        public static SolidBrush Brush_51_153_255
        {
            get { return brush_51_153_255 ?? (brush_51_153_255 = new SolidBrush(ColorThemeManager.CurrentColorTheme.Color_51_153_255)); }
        }
        #endregion
    }
}
