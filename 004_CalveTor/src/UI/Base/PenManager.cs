/*
 * Hands out shared GDI+ pens that are built lazily from colors of
 * ColorThemeManager.CurrentColorTheme. Each public property checks its private static field,
 * creates the pen on the first read and returns that same instance from then on. Nothing in the
 * class disposes or resets a field. Pens whose names end in _2 are built with width 2 and the rest
 * with width 1. Because the color is read only at creation, a pen keeps the theme color that was
 * current at its first read, and callers share the pen, so they must not dispose or alter it.
 */
using System.Drawing;

using CalveTor.Global;

namespace CalveTor.UI.Base
{
    /// <summary>
    /// 画笔管理类
    /// </summary>
    public static class PenManager
    {
        #region 窗体颜色

        /// <summary>
        /// 233, 233, 233
        /// </summary>
        private static Pen pen_233_233_233;

        /// <summary>
        ///  182, 182, 182
        /// </summary>
        private static Pen pen_182_182_182;

        /// <summary>
        /// 新建画笔_0_243_249_255
        /// </summary>
        private static Pen pen_0_243_249_255;

        /// <summary>
        /// 新建画笔_255_102_0
        /// </summary>
        private static Pen pen_255_102_0;

        /// <summary>
        /// 状态栏_图钉文字
        /// </summary>
        private static Pen pen_147_147_147;

        /// <summary>
        /// 完成页面二维码打咈包裹边框
        /// </summary>
        private static Pen pen_238_238_238;

        /// <summary>
        /// 新建画笔_74_134_206
        /// </summary>
        private static Pen pen_74_134_206;

        /// <summary>
        /// 新建画笔_128_195_242
        /// </summary>
        private static Pen pen_128_195_242;

        /// <summary>
        /// 新建画笔_99_157_227
        /// </summary>
        private static Pen pen_99_157_227;

        /// <summary>
        /// 新建画笔_91_145_210
        /// </summary>
        private static Pen pen_91_145_210;

        /// <summary>
        /// 新建画笔_92_146_211
        /// </summary>
        private static Pen pen_92_146_211;

        /// <summary>
        /// 新建画笔_208_215_227
        /// </summary>
        private static Pen pen_208_215_227;

        /// <summary>
        /// 新建画笔_226_232_242
        /// </summary>
        private static Pen pen_226_232_242;

        /// <summary>
        /// 状态栏_文字
        /// </summary>
        private static Pen pen_137_137_137;

        /// <summary>
        /// 状态栏_分界线
        /// </summary>
        private static Pen pen_131_132_134;

        /// <summary>
        /// 状态栏_图钉背景
        /// </summary>
        private static Pen pen_243_191_101;

        /// <summary>
        /// 新建画笔_89_127_152
        /// </summary>
        private static Pen pen_89_127_152;
        /// <summary>
        /// 新建画笔 _8_54_84
        /// </summary>
        private static Pen pen_8_54_84;
        /// <summary>
        /// 新建画笔_66_66_66
        /// </summary>
        private static Pen pen_66_66_66;

        /// <summary>
        /// 新建画笔_223_223_223
        /// </summary>
        private static Pen pen_223_223_223;

        /// <summary>
        /// 新建画笔_58_58_58
        /// </summary>
        private static Pen pen_58_58_58;
        /// <summary>
        /// 新建画笔_153_153_153
        /// </summary>
        private static Pen pen_153_153_153;

        /// <summary>
        /// 新建画笔_154_154_154
        /// </summary>
        private static Pen pen_154_154_154;

        /// <summary>
        /// 新建画笔_215_218_220
        /// </summary>
        private static Pen pen_215_218_220;

        /// <summary>
        /// 新建画笔_235_235_235
        /// </summary>
        private static Pen pen_235_235_235;

        /// <summary>
        /// 新建画笔_255_255_255
        /// </summary>
        private static Pen pen_255_255_255;

        /// <summary>
        /// 标题栏_选中下滑线颜色
        /// 新建画笔_153_153_153
        /// </summary>
        private static Pen pen_153_153_153_2;

        /// <summary>
        /// 新建画笔_221_221_221
        /// </summary>
        private static Pen pen_221_221_221;

        /// <summary>
        /// 新建画笔_103_103_103
        /// </summary>
        private static Pen pen_103_103_103;

        /// <summary>
        /// 菜单文本框选中背景_直角文本框选中背景
        /// 新建画笔_101_101_101
        /// </summary>
        private static Pen pen_101_101_101;
        #endregion 窗体颜色

        #region 控件颜色

        /// <summary>
        /// Pen138_138_138
        /// </summary>
        private static Pen pen_138_138_138;

        /// <summary>
        /// Pen194_194_194
        /// </summary>
        private static Pen pen_194_194_194;

        /// <summary>
        /// 新建画笔_156_156_156
        /// </summary>
        private static Pen pen_156_156_156;

        /// <summary>
        /// 135, 135, 135
        /// </summary>
        private static Pen pen_135_135_135;

        /// <summary>
        /// 189,189,189
        /// </summary>
        private static Pen pen_189_189_189;

        /// <summary>
        /// 信息提示绘制_分割颜色
        /// 新建画笔_217_217_217
        /// </summary>
        private static Pen pen_217_217_217;

        /// <summary>
        /// 工具条激活颜色
        /// </summary>
        private static Pen pen_79_135_222;

        /// <summary>
        /// 新建画笔_145_145_145
        /// </summary>
        private static Pen pen_145_145_145;

        /// <summary>
        /// 新建画笔_110_110_110
        /// </summary>
        private static Pen pen_110_110_110;

        /// <summary>
        /// 171, 171, 171
        /// </summary>
        private static Pen pen_171_171_171;

        /// <summary>
        /// 169, 169, 169
        /// </summary>
        private static Pen pen_169_169_169;

        /// <summary>
        /// 框內Padding和外框節點之間顏色
        /// </summary>
        private static Pen pen_134_134_134;

        /// <summary>
        /// 滚动条边框颜色
        /// 入参检测_框内Padding和外框节点之间颜色
        ///  新建画笔_210_210_210
        /// </summary>
        private static Pen pen_210_210_210;

        /// <summary>
        /// 刷新时间边框颜色/_实时行情调度区_刷新时间_边框颜色
        /// </summary>
        private static Pen pen_112_112_112;

        /// <summary>
        /// 股权HK板块蒙版
        /// 新建画笔_249_107_39
        /// </summary>
        private static Pen pen_249_107_39;
        /// <summary>
        /// 新建画笔_160_160_160
        /// </summary>
        private static Pen pen_160_160_160;
        /// <summary>
        /// 新建画笔 _42_42_42
        /// </summary>
        private static Pen pen_42_42_42;
        /// <summary>
        /// 新建画笔 _74_74_74
        /// </summary>
        private static Pen pen_74_74_74;

        /// <summary>
        /// 新建画笔_250_250_250
        /// </summary>
        private static Pen pen_250_250_250;

        /// <summary>
        /// 新建画笔_114_114_114
        /// </summary>
        private static Pen pen_114_114_114;

        /// <summary>
        /// 新建画笔_51_51_51
        /// </summary>
        private static Pen pen_51_51_51;

        /// <summary>
        /// 新建画笔_82_168_255
        /// </summary>
        private static Pen pen_82_168_255;

        /// <summary>
        /// 新建画笔_110_110_110_2
        /// </summary>
        private static Pen pen_110_110_110_2;

        /// <summary>
        /// 新建画笔_243_243_243
        /// </summary>
        private static Pen pen_243_243_243;

        /// <summary>
        /// 新建画笔_179_179_179
        /// 表格线
        /// </summary>
        private static Pen pen_179_179_179;

        /// <summary>
        /// 涨
        /// 222, 0,0
        /// </summary>
        private static Pen pen_222_0_0;

        /// <summary>
        /// 跌
        /// 21, 127, 0
        /// </summary>
        private static Pen pen_21_127_0;

        /// <summary>
        /// 新建画笔_245_98_1
        /// </summary>
        private static Pen pen_245_98_1;

        /// <summary>
        /// 新建画笔_84_30_1
        /// </summary>
        private static Pen pen_84_30_1;

        /// <summary>
        /// 新建画笔_102_150_226
        /// </summary>
        private static Pen pen_102_150_226;

        /// <summary>
        /// 新建画笔_0_120_215
        /// </summary>
        private static Pen pen_0_120_215;

        /// <summary>
        /// 新建画笔_223_0_0
        /// </summary>
        private static Pen pen_223_0_0;

        /// <summary>
        /// 新建画笔_230_230_230
        /// </summary>
        private static Pen pen_230_230_230;

        /// <summary>
        /// 新建画笔_145_145_145_2
        /// </summary>
        private static Pen pen_145_145_145_2;

        /// <summary>
        /// 新建画笔_250_140_42_2
        /// </summary>
        private static Pen pen_250_140_42_2;

        /// <summary>
        /// 新建画笔_236_70_70_2
        /// </summary>
        private static Pen pen_236_70_70_2;

        /// <summary>
        /// 新建画笔_73_180_136_2
        /// </summary>
        private static Pen pen_73_180_136_2;

        /// <summary>
        /// 新建画笔_133_121_197_2
        /// </summary>
        private static Pen pen_133_121_197_2;

        /// <summary>
        /// 新建画笔_234_84_145_2
        /// </summary>
        private static Pen pen_234_84_145_2;

        /// <summary>
        /// 新建画笔_35_188_220_2
        /// </summary>
        private static Pen pen_35_188_220_2;

        /// <summary>
        /// 新建画笔_249_111_111_2
        /// </summary>
        private static Pen pen_249_111_111_2;

        /// <summary>
        /// 新建画笔_67_153_207_2
        /// </summary>
        private static Pen pen_67_153_207_2;

        /// <summary>
        /// 新建画笔_212_166_54_2
        /// </summary>
        private static Pen pen_212_166_54_2;

        /// <summary>
        /// 新建画笔_217_43_213_2
        /// </summary>
        private static Pen pen_217_43_213_2;

        /// <summary>
        /// 新建画笔_232_232_232_2
        /// </summary>
        private static Pen pen_232_232_232_2;

        /// <summary>
        /// 新建画笔_255_82_82_2
        /// </summary>
        private static Pen pen_255_82_82_2;

        /// <summary>
        /// 新建画笔_247_247_247
        /// </summary>
        private static Pen pen_247_247_247;

        /// <summary>
        /// 新建画笔_236_236_236
        /// </summary>
        private static Pen pen_236_236_236;

        /// <summary>
        /// 新建画笔_224_224_224
        /// </summary>
        private static Pen pen_224_224_224;

        /// <summary>
        /// 新建画笔_51_153_255
        /// </summary>
        private static Pen pen_51_153_255;

        /// <summary>
        /// 新建画笔_166_166_166
        /// </summary>
        private static Pen pen_166_166_166;

        /// <summary>
        /// 新建画笔_169_169_169
        /// </summary>
        private static Pen pen_169_169_169_1;

        #endregion 控件颜色

        #region 获取颜色Pen

        /// <summary>
        /// 新建画笔_169_169_169
        /// </summary> 
        public static Pen Pen_169_169_169_1
        {
            // Passes width 1 explicitly, which matches the default width used by Pen_169_169_169.
            // The two properties still cache separate Pen objects built from the same theme color.
            get
            {
                if (pen_169_169_169_1 == null)
                {
                    pen_169_169_169_1 = new Pen(ColorThemeManager.CurrentColorTheme.Color_169_169_169, 1);
                }
                return pen_169_169_169_1;
            }
        }

        /// <summary>
        /// Pen166_166_166
        /// </summary> 
        public static Pen Pen_166_166_166
        {
            // The first read creates the pen from the theme's Color_166_166_166 with the default
            // width of 1, and every later read returns that cached object.
            get
            {
                if (pen_166_166_166 == null)
                {
                    pen_166_166_166 = new Pen(ColorThemeManager.CurrentColorTheme.Color_166_166_166);
                }
                return pen_166_166_166;
            }
        }

        /// <summary>
        /// Pen51_153_255
        /// </summary>
        public static Pen Pen_51_153_255
        {
            // The color is read from CurrentColorTheme only during this first construction. If the
            // theme later changes, this pen keeps the old color, because a non-null field is never
            // rebuilt.
            get
            {
                if (pen_51_153_255 == null)
                {
                    pen_51_153_255 = new Pen(ColorThemeManager.CurrentColorTheme.Color_51_153_255);
                }
                return pen_51_153_255;
            }
        }

        /// <summary>
        /// Pen224_224_224
        /// </summary>
        public static Pen Pen_224_224_224
        {
            // Callers receive the shared instance. If one of them disposed it, this field would
            // still point at the disposed pen, and every later caller would receive that pen.
            get
            {
                if (pen_224_224_224 == null)
                {
                    pen_224_224_224 = new Pen(ColorThemeManager.CurrentColorTheme.Color_224_224_224);
                }
                return pen_224_224_224;
            }
        }

        /// <summary>
        /// Pen236_236_236
        /// </summary>
        public static Pen Pen_236_236_236
        {
            // If reading CurrentColorTheme or its color throws, the assignment never happens. The
            // field then stays null, and the next read tries again.
            get
            {
                if (pen_236_236_236 == null)
                {
                    pen_236_236_236 = new Pen(ColorThemeManager.CurrentColorTheme.Color_236_236_236);
                }
                return pen_236_236_236;
            }
        }
        /// <summary>
        /// Pen247_247_247
        /// </summary>
        public static Pen Pen_247_247_247
        {
            // Changing Width, Color or DashStyle on the returned pen changes it for every other
            // caller of this property. A caller that needs a variant can draw with a clone
            // instead.
            get
            {
                if (pen_247_247_247 == null)
                {
                    pen_247_247_247 = new Pen(ColorThemeManager.CurrentColorTheme.Color_247_247_247);
                }
                return pen_247_247_247;
            }
        }
        /// <summary>
        /// Pen_255_82_82_2
        /// </summary>
        public static Pen Pen_255_82_82_2
        {
            // Built with width 2. No width-1 property reads Color_255_82_82, so this is the only
            // pen of that color here.
            get
            {
                if (pen_255_82_82_2 == null)
                {
                    pen_255_82_82_2 = new Pen(ColorThemeManager.CurrentColorTheme.Color_255_82_82, 2);
                }
                return pen_255_82_82_2;
            }
        }
        /// <summary>
        /// Pen_232_232_232_2
        /// </summary>
        public static Pen Pen_232_232_232_2
        {
            // With the default centered alignment, a width-2 stroke spreads about one unit to each
            // side of the drawn path. Borders drawn with it therefore reach one unit outside a
            // rectangle's edge.
            get
            {
                if (pen_232_232_232_2 == null)
                {
                    pen_232_232_232_2 = new Pen(ColorThemeManager.CurrentColorTheme.Color_232_232_232, 2);
                }
                return pen_232_232_232_2;
            }
        }
        /// <summary>
        /// Pen_217_43_213_2
        /// </summary>
        public static Pen Pen_217_43_213_2
        {
            // Follows the same lazy pattern as the width-1 pens, except that the second
            // constructor argument sets the stroke width to 2 at creation. This class never
            // adjusts the width afterwards.
            get
            {
                if (pen_217_43_213_2 == null)
                {
                    pen_217_43_213_2 = new Pen(ColorThemeManager.CurrentColorTheme.Color_217_43_213, 2);
                }
                return pen_217_43_213_2;
            }
        }
        /// <summary>
        /// Pen_212_166_54_2
        /// </summary>
        public static Pen Pen_212_166_54_2
        {
            // The field is static, so after the first read one pen of this color and width serves
            // the whole process.
            get
            {
                if (pen_212_166_54_2 == null)
                {
                    pen_212_166_54_2 = new Pen(ColorThemeManager.CurrentColorTheme.Color_212_166_54, 2);
                }
                return pen_212_166_54_2;
            }
        }
        /// <summary>
        /// Pen_67_153_207_2
        /// </summary>
        public static Pen Pen_67_153_207_2
        {
            // Reading the property captures the theme color at that instant. A first read made
            // before the intended theme is in place locks in whatever CurrentColorTheme returned
            // then.
            get
            {
                if (pen_67_153_207_2 == null)
                {
                    pen_67_153_207_2 = new Pen(ColorThemeManager.CurrentColorTheme.Color_67_153_207, 2);
                }
                return pen_67_153_207_2;
            }
        }
        /// <summary>
        /// Pen_249_111_111_2
        /// </summary>
        public static Pen Pen_249_111_111_2
        {
            // If CurrentColorTheme is null at the first read, the member access throws a
            // NullReferenceException here and the field stays unset, so a later read retries.
            get
            {
                if (pen_249_111_111_2 == null)
                {
                    pen_249_111_111_2 = new Pen(ColorThemeManager.CurrentColorTheme.Color_249_111_111, 2);
                }
                return pen_249_111_111_2;
            }
        }
        /// <summary>
        /// Pen_35_188_220_2
        /// </summary>
        public static Pen Pen_35_188_220_2
        {
            // Two reads of this property return the same reference, so callers can compare pens by
            // reference.
            get
            {
                if (pen_35_188_220_2 == null)
                {
                    pen_35_188_220_2 = new Pen(ColorThemeManager.CurrentColorTheme.Color_35_188_220, 2);
                }
                return pen_35_188_220_2;
            }
        }
        /// <summary>
        /// Pen_234_84_145_2
        /// </summary>
        public static Pen Pen_234_84_145_2
        {
            // The width is fixed at 2 when the pen is built. No width-1 property reads
            // Color_234_84_145, so drawing this color at width 1 needs a caller-owned Pen.
            get
            {
                if (pen_234_84_145_2 == null)
                {
                    pen_234_84_145_2 = new Pen(ColorThemeManager.CurrentColorTheme.Color_234_84_145, 2);
                }
                return pen_234_84_145_2;
            }
        }
        /// <summary>
        /// Pen_133_121_197_2
        /// </summary>
        public static Pen Pen_133_121_197_2
        {
            // The private field holds the only reference this class keeps. The class never
            // disposes the pen, so its GDI+ handle lasts as long as the process.
            get
            {
                if (pen_133_121_197_2 == null)
                {
                    pen_133_121_197_2 = new Pen(ColorThemeManager.CurrentColorTheme.Color_133_121_197, 2);
                }
                return pen_133_121_197_2;
            }
        }
        /// <summary>
        /// Pen_73_180_136_2
        /// </summary>
        public static Pen Pen_73_180_136_2
        {
            // The returned pen is shared with every other caller, so wrapping it in a using block
            // would dispose it for all of them.
            get
            {
                if (pen_73_180_136_2 == null)
                {
                    pen_73_180_136_2 = new Pen(ColorThemeManager.CurrentColorTheme.Color_73_180_136, 2);
                }
                return pen_73_180_136_2;
            }
        }
        /// <summary>
        /// Pen_236_70_70_2
        /// </summary>
        public static Pen Pen_236_70_70_2
        {
            // Color_236_70_70 is read by no other property here, so this width-2 pen is the only
            // one built from it.
            get
            {
                if (pen_236_70_70_2 == null)
                {
                    pen_236_70_70_2 = new Pen(ColorThemeManager.CurrentColorTheme.Color_236_70_70, 2);
                }
                return pen_236_70_70_2;
            }
        }
        /// <summary>
        /// Pen_250_140_42_2
        /// </summary>
        public static Pen Pen_250_140_42_2
        {
            // Pen width is measured in world units, so a scale transform on the Graphics also
            // scales this 2-unit stroke.
            get
            {
                if (pen_250_140_42_2 == null)
                {
                    pen_250_140_42_2 = new Pen(ColorThemeManager.CurrentColorTheme.Color_250_140_42, 2);
                }
                return pen_250_140_42_2;
            }
        }
        /// <summary>
        /// Pen_145_145_145_2
        /// </summary>
        public static Pen Pen_145_145_145_2
        {
            // Shares Color_145_145_145 with Pen_145_145_145 but is a separate object of width 2,
            // so each pen can be used without affecting the other's width.
            get
            {
                if (pen_145_145_145_2 == null)
                {
                    pen_145_145_145_2 = new Pen(ColorThemeManager.CurrentColorTheme.Color_145_145_145, 2);
                }
                return pen_145_145_145_2;
            }
        }

        /// <summary>
        /// Pen_230_230_230
        /// </summary>
        public static Pen Pen_230_230_230
        {
            // Returns a width-1 pen. The first caller pays the cost of creating it, and later
            // callers pay only for a null check.
            get
            {
                if (pen_230_230_230 == null)
                {
                    pen_230_230_230 = new Pen(ColorThemeManager.CurrentColorTheme.Color_230_230_230);
                }
                return pen_230_230_230;
            }
        }

        /// <summary>
        /// PEN223_0_0
        /// </summary>
        public static Pen Pen_223_0_0
        {
            // Reads Color_223_0_0, which is a different property from the Color_222_0_0 used by
            // Pen_222_0_0, and the two pens are cached independently.
            get
            {
                if (pen_223_0_0 == null)
                {
                    pen_223_0_0 = new Pen(ColorThemeManager.CurrentColorTheme.Color_223_0_0);
                }
                return pen_223_0_0;
            }
        }
        /// <summary>
        /// Pen_0_120_215
        /// </summary>
        public static Pen Pen_0_120_215
        {
            // Once the pen is built, this class never reassigns the field, so the reference
            // returned here stays the same for the rest of the run.
            get
            {
                if (pen_0_120_215 == null)
                {
                    pen_0_120_215 = new Pen(ColorThemeManager.CurrentColorTheme.Color_0_120_215);
                }
                return pen_0_120_215;
            }
        }

        /// <summary>
        /// Pen_102_150_226
        /// </summary> 
        public static Pen Pen_102_150_226
        {
            // If CurrentColorTheme is switched before this property is first read, the pen picks
            // up the new theme's color. After that it no longer follows theme changes.
            get
            {
                if (pen_102_150_226 == null)
                {
                    pen_102_150_226 = new Pen(ColorThemeManager.CurrentColorTheme.Color_102_150_226);
                }
                return pen_102_150_226;
            }
        }

        /// <summary>
        /// Pen_84_30_1
        /// </summary>
        public static Pen Pen_84_30_1
        {
            // Uses the default single-unit width. If a caller disposed this shared pen, every
            // later draw that fetches it here would break.
            get
            {
                if (pen_84_30_1 == null)
                {
                    pen_84_30_1 = new Pen(ColorThemeManager.CurrentColorTheme.Color_84_30_1);
                }

                return pen_84_30_1;
            }
        }

        /// <summary>
        /// Pen_245_98_1
        /// </summary>
        public static Pen Pen_245_98_1
        {
            // The null check and the assignment use the same private static field that the
            // property returns, so the pen exists only after the first successful read.
            get
            {
                if (pen_245_98_1 == null)
                {
                    pen_245_98_1 = new Pen(ColorThemeManager.CurrentColorTheme.Color_245_98_1);
                }
                return pen_245_98_1;
            }
        }

        /// <summary>
        /// Pen179_179_179
        /// </summary>
        public static Pen Pen_179_179_179
        {
            // Once created, the pen is held by the static field and never released, so repeated
            // use costs no further allocation.
            get
            {
                if (pen_179_179_179 == null)
                {
                    pen_179_179_179 = new Pen(ColorThemeManager.CurrentColorTheme.Color_179_179_179);
                }

                return pen_179_179_179;
            }
        }

        /// <summary>
        /// Pen21_127_0
        /// </summary>
        public static Pen Pen_21_127_0
        {
            // The color is fetched from the theme once, and a later change of CurrentColorTheme
            // leaves this cached pen at its original color.
            get
            {
                if (pen_21_127_0 == null)
                {
                    pen_21_127_0 = new Pen(ColorThemeManager.CurrentColorTheme.Color_21_127_0);
                }

                return pen_21_127_0;
            }
        }

        /// <summary>
        /// ＰＥＮ222_0_0
        /// </summary>
        public static Pen Pen_222_0_0
        {
            // Reads its own theme property, separate from the one behind Pen_223_0_0. Changing one
            // theme color therefore affects only the pen built from it, and only if that pen has
            // not been created yet.
            get
            {
                if (pen_222_0_0 == null)
                {
                    pen_222_0_0 = new Pen(ColorThemeManager.CurrentColorTheme.Color_222_0_0);
                }

                return pen_222_0_0;
            }
        }

        /// <summary>
        /// Pen_243_243_243
        /// </summary>
        public static Pen Pen_243_243_243
        {
            // A failed first read leaves the field null and lets the exception reach the caller,
            // because nothing here logs or swallows it.
            get
            {
                if (pen_243_243_243 == null)
                {
                    pen_243_243_243 = new Pen(ColorThemeManager.CurrentColorTheme.Color_243_243_243);
                }

                return pen_243_243_243;
            }
        }

        /// <summary>
        /// Pen_110_110_110_2
        /// </summary> 
        public static Pen Pen_110_110_110_2
        {
            // This is the width-2 twin of Pen_110_110_110. Both read Color_110_110_110, but they
            // are cached separately, so their widths never interfere.
            get
            {
                if (pen_110_110_110_2 == null)
                {
                    pen_110_110_110_2 = new Pen(ColorThemeManager.CurrentColorTheme.Color_110_110_110, 2);
                }
                return pen_110_110_110_2;
            }
        }

        /// <summary>
        /// Pen82_168_255
        /// </summary>
        public static Pen Pen_82_168_255
        {
            // This property is the only way to obtain the pen, because the field is private and
            // assigned nowhere but here.
            get
            {
                if (pen_82_168_255 == null)
                {
                    pen_82_168_255 = new Pen(ColorThemeManager.CurrentColorTheme.Color_82_168_255);
                }
                return pen_82_168_255;
            }
        }

        /// <summary>
        /// Pen_51_51_51
        /// </summary> 
        public static Pen Pen_51_51_51
        {
            // Every read returns the same object, so setting its properties is visible everywhere
            // that draws with it.
            get
            {
                if (pen_51_51_51 == null)
                {
                    pen_51_51_51 = new Pen(ColorThemeManager.CurrentColorTheme.Color_51_51_51);
                }

                return pen_51_51_51;
            }
        }

        /// <summary>
        /// Pen_114_114_114
        /// </summary> 
        public static Pen Pen_114_114_114
        {
            // Creation waits until the first read, so a color that nothing draws with never
            // allocates a pen.
            get
            {
                if (pen_114_114_114 == null)
                {
                    pen_114_114_114 = new Pen(ColorThemeManager.CurrentColorTheme.Color_114_114_114);
                }

                return pen_114_114_114;
            }
        }

        /// <summary>
        /// Pen_250_250_250
        /// </summary>
        public static Pen Pen_250_250_250
        {
            // The color argument comes from whichever theme object CurrentColorTheme returns at
            // that moment, and later reads never consult the theme again.
            get
            {
                if (pen_250_250_250 == null)
                {
                    pen_250_250_250 = new Pen(ColorThemeManager.CurrentColorTheme.Color_250_250_250);
                }

                return pen_250_250_250;
            }
        }
        /// <summary>
        /// Pen74_74_74
        /// </summary> 
        public static Pen Pen_74_74_74
        {
            // Disposing the returned pen would not reset this field, so the getter would keep
            // handing out the disposed object.
            get
            {
                if (pen_74_74_74 == null)
                {
                    pen_74_74_74 = new Pen(ColorThemeManager.CurrentColorTheme.Color_74_74_74);
                }

                return pen_74_74_74;
            }
        }
        /// <summary>
        /// Pen42_42_42
        /// </summary> 
        public static Pen Pen_42_42_42
        {
            // After the assignment runs, neither the color nor the width changes, because no code
            // in the class touches the pen again.
            get
            {
                if (pen_42_42_42 == null)
                {
                    pen_42_42_42 = new Pen(ColorThemeManager.CurrentColorTheme.Color_42_42_42);
                }

                return pen_42_42_42;
            }
        }

        /// <summary>
        /// Pen160_160_160
        /// </summary>
        public static Pen Pen_160_160_160
        {
            // Once the pen exists, each read costs only a null comparison, which keeps repeated
            // reads during drawing cheap.
            get
            {
                if (pen_160_160_160 == null)
                {
                    pen_160_160_160 = new Pen(ColorThemeManager.CurrentColorTheme.Color_160_160_160);
                }

                return pen_160_160_160;
            }
        }
        /// <summary>
        /// Pen_249_107_39
        /// </summary> 
        public static Pen Pen_249_107_39
        {
            // If CurrentColorTheme or Color_249_107_39 throws at the first read, the exception
            // propagates and the next read repeats the attempt.
            get
            {
                if (pen_249_107_39 == null)
                {
                    pen_249_107_39 = new Pen(ColorThemeManager.CurrentColorTheme.Color_249_107_39);
                }
                return pen_249_107_39;
            }
        }

        /// <summary>
        /// Pen112_112_112
        /// </summary>
        public static Pen Pen_112_112_112
        {
            // The pen is shared and cached for the whole process, so a caller that needs a
            // different dash style should work on a copy.
            get
            {
                if (pen_112_112_112 == null)
                {
                    pen_112_112_112 = new Pen(ColorThemeManager.CurrentColorTheme.Color_112_112_112);
                }

                return pen_112_112_112;
            }
        }

        /// <summary>
        /// Pen210_210_210
        /// </summary> 
        public static Pen Pen_210_210_210
        {
            // Built with the default width from Color_210_210_210, which no other getter in the
            // class reads.
            get
            {
                if (pen_210_210_210 == null)
                {
                    pen_210_210_210 = new Pen(ColorThemeManager.CurrentColorTheme.Color_210_210_210);
                }
                return pen_210_210_210;
            }
        }

        /// <summary>
        /// Pen134_134_134
        /// </summary>
        public static Pen Pen_134_134_134
        {
            // The returned reference is the object held in the static field, so any change made
            // through it is seen by all later callers.
            get
            {
                if (pen_134_134_134 == null)
                {
                    pen_134_134_134 = new Pen(ColorThemeManager.CurrentColorTheme.Color_134_134_134);
                }

                return pen_134_134_134;
            }
        }

        /// <summary>
        /// 169, 169, 169
        /// </summary>
        public static Pen Pen_169_169_169
        {
            // This width-1 pen uses the same theme color as Pen_169_169_169_1 but is a separate
            // instance, so disposing or changing one does not affect the other.
            get
            {
                if (pen_169_169_169 == null)
                {
                    pen_169_169_169 = new Pen(ColorThemeManager.CurrentColorTheme.Color_169_169_169);
                }

                return pen_169_169_169;
            }
        }

        /// <summary>
        /// 171, 171, 171
        /// </summary> 
        public static Pen Pen_171_171_171
        {
            // The first read sets the field. Nothing in the class clears it, so the branch below
            // runs again only if that first creation threw.
            get
            {
                if (pen_171_171_171 == null)
                {
                    pen_171_171_171 = new Pen(ColorThemeManager.CurrentColorTheme.Color_171_171_171);
                }

                return pen_171_171_171;
            }
        }

        /// <summary>
        /// Pen110_110_110
        /// </summary>
        public static Pen Pen_110_110_110
        {
            // This default-width counterpart of Pen_110_110_110_2 uses the same theme color. Each
            // of the two is created on its own first read, so they may capture different theme
            // states.
            get
            {
                if (pen_110_110_110 == null)
                {
                    pen_110_110_110 = new Pen(ColorThemeManager.CurrentColorTheme.Color_110_110_110);
                }

                return pen_110_110_110;
            }
        }

        /// <summary>
        /// Pen145_145_145
        /// </summary>
        public static Pen Pen_145_145_145
        {
            // This pen and Pen_145_145_145_2 may be created at different moments, so they can
            // reflect different themes if CurrentColorTheme changes between their first reads.
            get
            {
                if (pen_145_145_145 == null)
                {
                    pen_145_145_145 = new Pen(ColorThemeManager.CurrentColorTheme.Color_145_145_145);
                }

                return pen_145_145_145;
            }
        }

        /// <summary>
        /// 79, 135, 222
        /// </summary>
        public static Pen Pen_79_135_222
        {
            // One instance is built here at first use and then reused without any further theme
            // lookup.
            get
            {
                if (pen_79_135_222 == null)
                {
                    pen_79_135_222 = new Pen(ColorThemeManager.CurrentColorTheme.Color_79_135_222);
                }
                return pen_79_135_222;
            }
        }

        /// <summary>
        ///  217, 217, 217
        /// </summary>
        public static Pen Pen_217_217_217
        {
            // The pen holds only the color captured at creation, so a later theme change leaves it
            // unchanged.
            get
            {
                if (pen_217_217_217 == null)
                {
                    pen_217_217_217 = new Pen(ColorThemeManager.CurrentColorTheme.Color_217_217_217);
                }

                return pen_217_217_217;
            }
        }

        /// <summary>
        /// 189,189,189
        /// </summary> 
        public static Pen Pen_189_189_189
        {
            // Callers must treat this pen as read-only, because the same object is returned to
            // everyone.
            get
            {
                if (pen_189_189_189 == null)
                {
                    pen_189_189_189 = new Pen(ColorThemeManager.CurrentColorTheme.Color_189_189_189);
                }

                return pen_189_189_189;
            }
        }

        /// <summary>
        /// 135, 135, 135
        /// </summary> 
        public static Pen Pen_135_135_135
        {
            // No width argument is passed, so the Pen constructor's default width of 1 applies.
            get
            {
                if (pen_135_135_135 == null)
                {
                    pen_135_135_135 = new Pen(ColorThemeManager.CurrentColorTheme.Color_135_135_135);
                }

                return pen_135_135_135;
            }
        }

        /// <summary>
        /// Pen156_156_156
        /// </summary>
        public static Pen Pen_156_156_156
        {
            // If the first construction fails, the field is not assigned and the caller sees the
            // exception instead of a pen.
            get
            {
                if (pen_156_156_156 == null)
                {
                    pen_156_156_156 = new Pen(ColorThemeManager.CurrentColorTheme.Color_156_156_156);
                }
                return pen_156_156_156;
            }
        }

        /// <summary>
        /// Pen194_194_194
        /// </summary> 
        public static Pen Pen_194_194_194
        {
            // CurrentColorTheme is looked up only inside the creation branch, so later reads do
            // not depend on the theme manager at all.
            get
            {
                if (pen_194_194_194 == null)
                {
                    pen_194_194_194 = new Pen(ColorThemeManager.CurrentColorTheme.Color_194_194_194);
                }

                return pen_194_194_194;
            }
        }

        /// <summary>
        /// Pen138_138_138
        /// </summary>
        public static Pen Pen_138_138_138
        {
            // Callers that dispose the resources they own must not include this pen among them,
            // because the static field keeps returning it.
            get
            {
                if (pen_138_138_138 == null)
                {
                    pen_138_138_138 = new Pen(ColorThemeManager.CurrentColorTheme.Color_138_138_138);
                }

                return pen_138_138_138;
            }
        }

        /// <summary>
        /// Pen101_101_101 
        /// </summary> 
        public static Pen Pen_101_101_101
        {
            // Creation and return use the same field, so the object built here is the one every
            // caller sees afterwards.
            get
            {
                if (pen_101_101_101 == null)
                {
                    pen_101_101_101 = new Pen(ColorThemeManager.CurrentColorTheme.Color_101_101_101);
                }

                return pen_101_101_101;
            }
        }

        /// <summary>
        /// 103, 103, 103
        /// </summary> 
        public static Pen Pen_103_103_103
        {
            // Reads Color_103_103_103 once, and afterwards the pen does not depend on the theme
            // object it came from.
            get
            {
                if (pen_103_103_103 == null)
                {
                    pen_103_103_103 = new Pen(ColorThemeManager.CurrentColorTheme.Color_103_103_103);
                }

                return pen_103_103_103;
            }
        }

        /// <summary>
        /// 221, 221, 221
        /// </summary> 
        public static Pen Pen_221_221_221
        {
            // If this pen were disposed, it would keep being returned, because the null test is
            // the only check before reuse.
            get
            {
                if (pen_221_221_221 == null)
                {
                    pen_221_221_221 = new Pen(ColorThemeManager.CurrentColorTheme.Color_221_221_221);
                }

                return pen_221_221_221;
            }
        }
        /// <summary>
        /// 153, 153, 153
        /// </summary> 
        public static Pen Pen_153_153_153_2
        {
            // This is the width-2 version of Color_153_153_153. Pen_153_153_153 below reads the
            // same color at width 1 but caches its own object.
            get
            {
                if (pen_153_153_153_2 == null)
                {
                    pen_153_153_153_2 = new Pen(ColorThemeManager.CurrentColorTheme.Color_153_153_153, 2);
                }

                return pen_153_153_153_2;
            }
        }

        /// <summary>
        /// 153, 153, 153
        /// </summary> 
        public static Pen Pen_153_153_153
        {
            // Built separately from Pen_153_153_153_2, so it may reflect a different theme if the
            // theme changed between their first reads.
            get
            {
                if (pen_153_153_153 == null)
                {
                    pen_153_153_153 = new Pen(ColorThemeManager.CurrentColorTheme.Color_153_153_153);
                }

                return pen_153_153_153;
            }
        }

        /// <summary>
        /// 255, 255, 255
        /// </summary> 
        public static Pen Pen_255_255_255
        {
            // The pen keeps the color from its first read, even if the theme's Color_255_255_255
            // later returns a different value.
            get
            {
                if (pen_255_255_255 == null)
                {
                    pen_255_255_255 = new Pen(ColorThemeManager.CurrentColorTheme.Color_255_255_255);
                }
                return pen_255_255_255;
            }
        }

        /// <summary>
        /// 235, 235, 235
        /// </summary>
        public static Pen Pen_235_235_235
        {
            // Once built, the pen is cached for good, and each later call costs only a field read.
            get
            {
                if (pen_235_235_235 == null)
                {
                    pen_235_235_235 = new Pen(ColorThemeManager.CurrentColorTheme.Color_235_235_235);
                }

                return pen_235_235_235;
            }
        }

        /// <summary>
        /// 215, 218, 220
        /// </summary>
        public static Pen Pen_215_218_220
        {
            // Reads a single theme property at first use and stores the resulting pen in its
            // static field for reuse.
            get
            {
                if (pen_215_218_220 == null)
                {
                    pen_215_218_220 = new Pen(ColorThemeManager.CurrentColorTheme.Color_215_218_220);
                }
                return pen_215_218_220;
            }
        }

        /// <summary>
        /// 154, 154, 154
        /// </summary>
        public static Pen Pen_154_154_154
        {
            // An exception from a failed color lookup is not caught here, so the first caller
            // receives it directly.
            get
            {
                if (pen_154_154_154 == null)
                {
                    pen_154_154_154 = new Pen(ColorThemeManager.CurrentColorTheme.Color_154_154_154);
                }

                return pen_154_154_154;
            }
        }

        /// <summary>
        ///  58, 58, 58
        /// </summary>
        public static Pen Pen_58_58_58
        {
            // Uses the default width of 1. Changing Width on the returned pen would widen every
            // later stroke drawn by anything that fetches this property.
            get
            {
                if (pen_58_58_58 == null)
                {
                    pen_58_58_58 = new Pen(ColorThemeManager.CurrentColorTheme.Color_58_58_58);
                }
                return pen_58_58_58;
            }
        }

        /// <summary>
        /// 223, 223, 223
        /// </summary>
        public static Pen Pen_223_223_223
        {
            // This pen is separate from Pen_223_0_0 and is built from a different theme property.
            // The two share only the one-field-per-pen caching scheme.
            get
            {
                if (pen_223_223_223 == null)
                {
                    pen_223_223_223 = new Pen(ColorThemeManager.CurrentColorTheme.Color_223_223_223);
                }

                return pen_223_223_223;
            }
        }

        /// <summary>
        /// 66, 66, 66
        /// </summary>
        public static Pen Pen_66_66_66
        {
            // The storage is static, so all code that draws with this property uses one pen
            // object.
            get
            {
                if (pen_66_66_66 == null)
                {
                    pen_66_66_66 = new Pen(ColorThemeManager.CurrentColorTheme.Color_66_66_66);
                }

                return pen_66_66_66;
            }
        }

        /// <summary>
        /// 新建画笔_8_54_84;
        /// </summary>
        public static Pen Pen_8_54_84
        {
            // The null test guards the single construction, and every other read goes straight to
            // the return.
            get
            {
                if (pen_8_54_84 == null)
                {
                    pen_8_54_84 = new Pen(ColorThemeManager.CurrentColorTheme.Color_8_54_84);
                }

                return pen_8_54_84;
            }
        }

        /// <summary>
        /// 89, 127, 152
        /// </summary>
        public static Pen Pen_89_127_152
        {
            // This class never releases the pen. Calling Dispose on it elsewhere would leave later
            // callers holding a disposed pen.
            get
            {
                if (pen_89_127_152 == null)
                {
                    pen_89_127_152 = new Pen(ColorThemeManager.CurrentColorTheme.Color_89_127_152);
                }

                return pen_89_127_152;
            }
        }

        /// <summary>
        /// 243, 191, 101
        /// </summary>
        public static Pen Pen_243_191_101
        {
            // A read made before CurrentColorTheme can supply this color may throw here. Once one
            // read succeeds, later reads never touch the theme again.
            get
            {
                if (pen_243_191_101 == null)
                {
                    pen_243_191_101 = new Pen(ColorThemeManager.CurrentColorTheme.Color_243_191_101);
                }

                return pen_243_191_101;
            }
        }

        /// <summary>
        /// 131, 132, 134
        /// </summary>
        public static Pen Pen_131_132_134
        {
            // The color comes from the theme at first access, and the pen then stays unchanged for
            // every later draw.
            get
            {
                if (pen_131_132_134 == null)
                {
                    pen_131_132_134 = new Pen(ColorThemeManager.CurrentColorTheme.Color_131_132_134);

                }
                return pen_131_132_134;
            }
        }

        /// <summary>
        /// 137, 137, 137
        /// </summary>
        public static Pen Pen_137_137_137
        {
            // All callers share this object, so altering its alignment or dash pattern would alter
            // their strokes too.
            get
            {
                if (pen_137_137_137 == null)
                {
                    pen_137_137_137 = new Pen(ColorThemeManager.CurrentColorTheme.Color_137_137_137);
                }

                return pen_137_137_137;
            }
        }

        /// <summary>
        /// 226, 232, 242
        /// </summary>
        public static Pen Pen_226_232_242
        {
            // Built lazily from Color_226_232_242, so the cost of creating the pen is paid only if
            // something draws with it.
            get
            {
                if (pen_226_232_242 == null)
                {
                    pen_226_232_242 = new Pen(ColorThemeManager.CurrentColorTheme.Color_226_232_242);
                }

                return pen_226_232_242;
            }
        }

        /// <summary>
        /// 208, 215, 227
        /// </summary>
        public static Pen Pen_208_215_227
        {
            // Kept in a private static field, so this property returns the same pen instance
            // throughout the run.
            get
            {
                if (pen_208_215_227 == null)
                {
                    pen_208_215_227 = new Pen(ColorThemeManager.CurrentColorTheme.Color_208_215_227);
                }

                return pen_208_215_227;
            }
        }

        /// <summary>
        /// 92, 146, 211
        /// </summary>
        public static Pen Pen_92_146_211
        {
            // This pen is independent of Pen_91_145_210 below, even though both are built the same
            // way from neighbouring theme properties.
            get
            {
                if (pen_92_146_211 == null)
                {
                    pen_92_146_211 = new Pen(ColorThemeManager.CurrentColorTheme.Color_92_146_211);
                }

                return pen_92_146_211;
            }
        }

        /// <summary>
        /// 91, 145, 210
        /// </summary>
        public static Pen Pen_91_145_210
        {
            // If the theme's color lookup fails on the first read, the exception reaches the
            // caller and the field stays null.
            get
            {
                if (pen_91_145_210 == null)
                {
                    pen_91_145_210 = new Pen(ColorThemeManager.CurrentColorTheme.Color_91_145_210);
                }

                return pen_91_145_210;
            }
        }

        /// <summary>
        /// 99, 157, 227
        /// </summary>
        public static Pen Pen_99_157_227
        {
            // Uses the default width. A caller that wants a wider stroke of this color needs its
            // own Pen, because this one is shared.
            get
            {
                if (pen_99_157_227 == null)
                {
                    pen_99_157_227 = new Pen(ColorThemeManager.CurrentColorTheme.Color_99_157_227);
                }

                return pen_99_157_227;
            }
        }

        /// <summary>
        /// 128, 195, 242
        /// </summary>
        public static Pen Pen_128_195_242
        {
            // The color is captured at creation, so this pen does not follow a later change of
            // CurrentColorTheme.
            get
            {
                if (pen_128_195_242 == null)
                {
                    pen_128_195_242 = new Pen(ColorThemeManager.CurrentColorTheme.Color_128_195_242);
                }
                return pen_128_195_242;
            }
        }

        /// <summary>
        /// 74, 134, 206
        /// </summary>
        public static Pen Pen_74_134_206
        {
            // There is one shared pen per process, and disposing it from a caller would leave this
            // getter returning a disposed object.
            get
            {
                if (pen_74_134_206 == null)
                {
                    pen_74_134_206 = new Pen(ColorThemeManager.CurrentColorTheme.Color_74_134_206);
                }

                return pen_74_134_206;
            }
        }

        /// <summary>
        /// 238, 238, 238
        /// </summary>
        public static Pen Pen_238_238_238
        {
            // Creation runs only when the field is null, and no code other than this getter
            // assigns the field.
            get
            {
                if (pen_238_238_238 == null)
                {
                    pen_238_238_238 = new Pen(ColorThemeManager.CurrentColorTheme.Color_238_238_238);
                }

                return pen_238_238_238;
            }
        }

        /// <summary>
        /// 147, 147, 147
        /// </summary>
        public static Pen Pen_147_147_147
        {
            // The returned pen is shared, so a caller that needs a different look should change a
            // clone rather than this object.
            get
            {
                if (pen_147_147_147 == null)
                {
                    pen_147_147_147 = new Pen(ColorThemeManager.CurrentColorTheme.Color_147_147_147);
                }

                return pen_147_147_147;
            }
        }

        /// <summary>
        /// 255, 102, 0
        /// </summary>
        public static Pen Pen_255_102_0
        {
            // The theme is read only during the first construction, and later reads return the
            // stored pen without touching ColorThemeManager.
            get
            {
                if (pen_255_102_0 == null)
                {
                    pen_255_102_0 = new Pen(ColorThemeManager.CurrentColorTheme.Color_255_102_0);
                }

                return pen_255_102_0;
            }
        }

        /// <summary>
        /// 0, 243, 249, 255
        /// </summary>
        public static Pen Pen_0_243_249_255
        {
            // Reads Color_0_243_249_255, whose name carries four numbers where the other names
            // carry three. The pen takes whatever Color that property returns.
            get
            {
                if (pen_0_243_249_255 == null)
                {
                    pen_0_243_249_255 = new Pen(ColorThemeManager.CurrentColorTheme.Color_0_243_249_255);
                }

                return pen_0_243_249_255;
            }
        }

        /// <summary>
        /// 182, 182, 182
        /// </summary>
        public static Pen Pen_182_182_182
        {
            // This default-width pen is created at the first read, and the field keeps it for
            // every later caller.
            get
            {
                if (pen_182_182_182 == null)
                {
                    pen_182_182_182 = new Pen(ColorThemeManager.CurrentColorTheme.Color_182_182_182);
                }

                return pen_182_182_182;
            }
        }

        /// <summary>
        /// 233, 233, 233
        /// </summary>
        public static Pen Pen_233_233_233
        {
            // Built the same way as the getters above: the theme color is read once, the pen is
            // cached, and the same instance is returned from then on.
            get
            {
                if (pen_233_233_233 == null)
                {
                    pen_233_233_233 = new Pen(ColorThemeManager.CurrentColorTheme.Color_233_233_233);
                }

                return pen_233_233_233;
            }
        }
        #endregion 获取颜色Pen
    }
}
