using System;

namespace CalveTor.UI.Numerics
{
    /// <summary>
    ///   Basic mathematical and miscellaneous real-number constants.
    /// </summary>
    /// 
    public static class Constants
    {
        /// <summary>
        ///   Euler's number.
        /// </summary>
        /// 
        /// <remarks>
        ///   <para>
        ///   Euler's number is an important mathematical constant approximately equal to
        ///   2.718281828459045235. It is the base of the natural logarithms, and sometimes is
        ///   called the Napier's constant (although this term is often used to refer to its
        ///   associated logarithm).</para>
        ///   
        ///   <para>
        ///   It is the limit of <c>(1 + 1/n)^n</c>, as n grows large.</para>
        /// </remarks>
        /// 
        public const double E = 2.71828182845904523536028747135; // 0x01.5bf0a8b145769p+1


        /// <summary>
        ///   log<sub>2</sub>(e).
        /// </summary>
        /// 
        public const double Log2E = 1.44269504088896340735992468100; // 0x01.71547652b82fep+0


        /// <summary>
        ///   log<sub>10</sub>(e).
        /// </summary>
        ///
        public const double Log10E = 0.434294481903251827651128918917; // 0x01.bcb7b1526e50ep-2


        /// <summary>
        ///   log<sub>e</sub>(2) = ln(2).
        /// </summary>
        /// 
        public const double Ln2 = 0.693147180559945309417232121458; // 0x01.62e42fefa39efp-1


        /// <summary>
        ///   ln(10).
        /// </summary>
        /// 
        public const double Ln10 = 2.30258509299404590109361379290; // 0x01.26bb1bbb55516p+1;


        /// <summary>
        ///   log<sub>e</sub>(π).
        /// </summary>
        /// 
        public const double LnPi = 1.14472988584940019437341953093; // 0x01.250d048e7a1bdp+0


        /// <summary>
        ///   log<sub>e</sub>(2π) / 2.
        /// </summary>
        /// 
        public const double Ln2Pi_2 = 0.918938533204672669540968854562; // 0x01.d67f1c864beb4p-1


        /// <summary>
        ///   1/e.
        /// </summary>
        /// 
        public const double InvE = 0.367879441171442321595523770161; // 0x01.78b56362cef38p-2 


        /// <summary>
        ///   Square root of e. 
        /// </summary>
        /// 
        public const double SqrtE = 1.64872127070012814684865078781; // 0x01.a6129884398adp+0


        /// <summary>
        ///   Square root of 2. 
        /// </summary>
        /// 
        public const double Sqrt2 = 1.41421356237309504880168872421; // 0x01.6a09e667f3bcdp+0


        /// <summary>
        ///   Square root of 1/2.
        /// </summary>
        /// 
        public const double Sqrt1_2 = 0.707106781186547524400844362105; // 0x01.6a09e667f3bcdp-1


        /// <summary>
        ///   Half of the square root of 3. 
        /// </summary>
        /// 
        public const double HalfSqrt3 = 0.86602540378443864676372317075; // 0x01.bb67ae8584caap-1


        /// <summary>
        ///   Pi constant. Used to convert degrees to radians, among other
        ///   applications such as computing the circumference of a circle.
        /// </summary>
        /// 
        public const double Pi = 3.14159265358979323846264338328; // 0x01.921fb54442d18p+1


        /// <summary>
        ///   Pi divided by two.
        /// </summary>
        /// 
        public const double Pi_2 = 1.57079632679489661923132169164;


        /// <summary>
        ///   Pi divided by four.
        /// </summary>
        /// 
        public const double Pi_4 = 0.785398163397448309615660845820;


        /// <summary>
        ///   Square root of π.
        /// </summary>
        /// 
        public const double SqrtPi = 1.77245385090551602729816748334; // 0x01.c5bf891b4ef6bp+0


        /// <summary>
        ///   Square root of 2π.
        /// </summary>
        /// 
        public const double Sqrt2Pi = 2.50662827463100050241576528481; // 0x01.40d931ff62705p+1


        /// <summary>
        ///   1/π.
        /// </summary>
        /// 
        public const double InvPi = 0.31830988618379067153776752675; // 0x01.45f306dc9c883p-2


        /// <summary>
        ///   2/π.
        /// </summary>
        /// 
        public const double TwoInvPi = 0.63661977236758134307553505349; // 0x01.45f306dc9c883p-1


        /// <summary>
        ///   1/sqrt(π).
        /// </summary>
        /// 
        public const double InvSqrtPi = 0.564189583547756286948079451561; // 0x01.20dd750429b6dp-1


        /// <summary>
        ///   1/sqrt(2π). 
        /// </summary>
        /// 
        public const double InvSqrt2Pi = 0.39894228040143267793994605993; // 0x01.9884533d43651p-2


        /// <summary>
        ///   2/sqrt(π).
        /// </summary>
        /// 
        public const double TwoInvSqrtPi = 1.12837916709551257389615890312; // 0x01.20dd750429b6dp+0


        /// <summary>
        ///   Conversion factor between degrees and radians (π/180).
        /// </summary>
        /// 
        public const double Degree = 0.0174532925199432957692369076849; // 0x01.1df46a2529d3ap-6


        /// <summary>
        ///   Conversion factor between grad and radians (π/200).
        /// </summary>
        /// 
        public const double Grad = 0.0157079632679489661923131691639; // 0x01.01bf08a8b40dcp-6



        /// <summary>
        ///   Conversion factor for <c>ln(10) / 20</c>, used when converting
        ///   from decibels (dB) to neper (Np).
        /// </summary>
        ///
        public const double PowerDecibel = 0.115129254649702284200868938584; // 0x01.d49a8185b0558p-4;


        /// <summary>
        ///   Conversion factor for <c>ln(10) / 10</c>, used when converting
        ///   from decibels (dB) to neper (Np).
        /// </summary>
        /// 
        public const double NeutralDecibel = 0.230258509299404568401737877168; // dB


        /// <summary>
        ///   Catalan constant G = 0.915965594177219015054603514932.
        /// </summary>
        /// 
        public const double Catalan = 0.915965594177219015054603514932;


        /// <summary>
        ///   Euler's constant = 0.577215664901532860606512090082.
        /// </summary>
        /// 
        public const double EulerGamma = 0.577215664901532860606512090082;


        /// <summary>
        /// The golden ratio (1 + sqrt(5)) / 2 = 1.618033988749894848204586834366.
        /// </summary>
        /// 
        public const double GoldenRatio = 1.618033988749894848204586834366;


        /// <summary>
        ///   The Glaisher-Kinkelin constant A = 1.2824271291006226368753425688697.
        /// </summary>
        /// 
        public const double Glaisher = 1.2824271291006226368753425688697;


        /// <summary>
        ///   Khinchin's constant K = 2.6854520010653063812234438513204.
        /// </summary>
        /// 
        public const double Khinchin = 2.6854520010653063812234438513204;
    }
}
