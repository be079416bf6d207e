// Stand-in for the terminal's data server (part of DorsaTec.DataService): the option reports of the
// "$-rpt" commands. OptionClosePrice answers closes from the data set; OptionSingleInfo and
// OptionRiskAnalysis price each leg the request describes ("type_S_K_start_expiry_r_q_sigma_
// callput_buysell_market_unit_count_steps_id"): Black-Scholes for European legs, a binomial tree of
// the steps asked for American ones; vega and rho per 1 percentage point, theta per day.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace DorsaTec.DataService
{
    public class OptionPricing
    {
        private class Leg
        {
            public bool American;
            public double S, K, T, R, Q, Sigma, Market, Unit, Count;
            public int CallPut, BuySell, Steps;
            public string Id;
        }

        private readonly DataStore store;

        public OptionPricing(DataStore store)
        {
            this.store = store;
        }

        #region close prices
        /// <summary>type 1: the code's closes over the year to the date; type 2: each code's close
        /// on the date; type 3: the code's close on the date.</summary>
        public DataSet ClosePrices(IDictionary<string, string> p)
        {
            string codes = Get(p, "Secucode"), dateText = Get(p, "date"), type = Get(p, "type");
            DateTime date;
            if (!DataStore.TryDate(dateText, out date)) date = store.LastDate;
            var table = new DataTable("OptionClosePrice");
            var set = new DataSet();
            set.Tables.Add(table);
            if (type == "1")
            {
                table.Columns.Add("Date", typeof(string));
                table.Columns.Add("Close", typeof(string));
                List<DailyRow> rows;
                if (store.Daily.TryGetValue(codes, out rows))
                    foreach (DailyRow r in rows.Where(r => r.Date <= date && r.Date > date.AddYears(-1)))
                        table.Rows.Add(r.Date.ToString("yyyy-MM-dd"), r.Close.ToString("R", DataStore.Inv));
                return set;
            }
            table.Columns.Add("Secucode", typeof(string));
            table.Columns.Add("date", typeof(string));
            table.Columns.Add("Close", typeof(string));
            foreach (string code in codes.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                DailyRow r = ValueEngine.RowOn(store, code.Trim(), date);
                if (r != null && r.Date == date)
                    table.Rows.Add(code.Trim(), date.ToString("yyyy-MM-dd"), r.Close.ToString("R", DataStore.Inv));
            }
            return set;
        }

        private static string Get(IDictionary<string, string> p, string key)
        {
            string value;
            return p.TryGetValue(key, out value) ? value : string.Empty;
        }
        #endregion

        #region pricing
        private static List<Leg> Legs(string parameters)
        {
            var legs = new List<Leg>();
            foreach (string item in parameters.Split('|'))
            {
                string[] f = item.Split('_');
                if (f.Length < 15) continue;
                DateTime start, expiry;
                if (!DataStore.TryDate(f[3], out start) || !DataStore.TryDate(f[4], out expiry)) continue;
                Func<int, double> n = i => DataStore.Num(f[i]);
                legs.Add(new Leg
                {
                    American = f[0] == "2", S = n(1), K = n(2), T = Math.Max((expiry - start).TotalDays, 0) / 365.0,
                    R = n(5), Q = n(6), Sigma = n(7), CallPut = (int)n(8), BuySell = (int)n(9), Market = n(10),
                    Unit = n(11), Count = n(12), Steps = (int)n(13), Id = string.Join("_", f.Skip(14).ToArray())
                });
            }
            return legs;
        }

        private static double Cdf(double x)
        {
            // Abramowitz and Stegun 7.1.26 on the error function.
            double t = 1 / (1 + 0.3275911 * Math.Abs(x) / Math.Sqrt(2));
            double erf = 1 - t * (0.254829592 + t * (-0.284496736 + t * (1.421413741 + t * (-1.453152027 + t * 1.061405429)))) * Math.Exp(-x * x / 2);
            return x >= 0 ? (1 + erf) / 2 : (1 - erf) / 2;
        }

        private static double Pdf(double x)
        {
            return Math.Exp(-x * x / 2) / Math.Sqrt(2 * Math.PI);
        }

        /// <summary>Price and greeks of one unit of the leg at the underlying price s.</summary>
        private static double[] Price(Leg leg, double s)
        {
            double k = leg.K, t = leg.T, r = leg.R, q = leg.Q, v = leg.Sigma;
            bool call = leg.CallPut == 1;
            if (t <= 0 || v <= 0)
            {
                double intrinsic = Math.Max(call ? s - k : k - s, 0);
                return new[] { intrinsic, intrinsic > 0 ? (call ? 1.0 : -1.0) : 0, 0, 0, 0, 0 };
            }
            double sq = Math.Sqrt(t);
            double d1 = (Math.Log(s / k) + (r - q + v * v / 2) * t) / (v * sq), d2 = d1 - v * sq;
            double eq = Math.Exp(-q * t), er = Math.Exp(-r * t);
            double price = call ? s * eq * Cdf(d1) - k * er * Cdf(d2) : k * er * Cdf(-d2) - s * eq * Cdf(-d1);
            double delta = call ? eq * Cdf(d1) : eq * (Cdf(d1) - 1);
            double gamma = eq * Pdf(d1) / (s * v * sq);
            double vega = s * eq * Pdf(d1) * sq / 100;
            double theta = (call
                ? -s * eq * Pdf(d1) * v / (2 * sq) - r * k * er * Cdf(d2) + q * s * eq * Cdf(d1)
                : -s * eq * Pdf(d1) * v / (2 * sq) + r * k * er * Cdf(-d2) - q * s * eq * Cdf(-d1)) / 365;
            double rho = (call ? k * t * er * Cdf(d2) : -k * t * er * Cdf(-d2)) / 100;
            if (leg.American) price = Binomial(leg, s);
            return new[] { price, delta, gamma, vega, theta, rho };
        }

        /// <summary>Cox-Ross-Rubinstein tree with early exercise.</summary>
        private static double Binomial(Leg leg, double s)
        {
            int n = Math.Max(1, Math.Min(leg.Steps <= 0 ? 100 : leg.Steps, 2000));
            double dt = leg.T / n, u = Math.Exp(leg.Sigma * Math.Sqrt(dt)), d = 1 / u;
            double p = (Math.Exp((leg.R - leg.Q) * dt) - d) / (u - d), disc = Math.Exp(-leg.R * dt);
            bool call = leg.CallPut == 1;
            var values = new double[n + 1];
            for (int i = 0; i <= n; i++)
            {
                double st = s * Math.Pow(u, n - i) * Math.Pow(d, i);
                values[i] = Math.Max(call ? st - leg.K : leg.K - st, 0);
            }
            for (int step = n - 1; step >= 0; step--)
                for (int i = 0; i <= step; i++)
                {
                    double st = s * Math.Pow(u, step - i) * Math.Pow(d, i);
                    double hold = disc * (p * values[i] + (1 - p) * values[i + 1]);
                    values[i] = Math.Max(hold, Math.Max(call ? st - leg.K : leg.K - st, 0));
                }
            return values[0];
        }

        private static string N(double value)
        {
            return double.IsNaN(value) || double.IsInfinity(value) ? null : value.ToString("R", DataStore.Inv);
        }

        /// <summary>OptionSingleInfo: each leg's theoretical price (one unit, the position, one
        /// contract) and the position's greeks (unit price greeks times multiplier, count and
        /// direction).</summary>
        public DataSet SingleInfo(string parameters)
        {
            var table = new DataTable("OptionSingleInfo");
            foreach (string c in new[] { "OptionSign", "TheoryPrice", "TheoryPriceTotal", "TheoryPriceExt", "Delta", "Gamma", "Vega", "Theta", "Rho" })
                table.Columns.Add(c, typeof(string));
            foreach (Leg leg in Legs(parameters))
            {
                double[] g = Price(leg, leg.S);
                double size = leg.Unit * leg.Count * leg.BuySell;
                table.Rows.Add(leg.Id, N(g[0]), N(g[0] * size), N(g[0] * leg.Count * leg.BuySell), N(g[1] * size), N(g[2] * size), N(g[3] * size), N(g[4] * size), N(g[5] * size));
            }
            var set = new DataSet();
            set.Tables.Add(table);
            return set;
        }

        /// <summary>OptionRiskAnalysis: for underlying prices from StepFirst of the price upwards in
        /// steps of Step of the price (to 2 - StepFirst), each leg's value, greeks and profit now and
        /// at expiry against its market price.</summary>
        public DataSet RiskAnalysis(string parameters, IDictionary<string, string> p)
        {
            var table = new DataTable("OptionRiskAnalysis");
            foreach (string c in new[] { "OptionSign", "Price", "Delta", "Gamma", "Vega", "Theta", "Rho", "TheoryPrice", "MaturityProfitLoss", "CurrentProfitLoss" })
                table.Columns.Add(c, typeof(string));
            double step = DataStore.Num(Get(p, "Step")), first = DataStore.Num(Get(p, "StepFirst"));
            if (double.IsNaN(step) || step <= 0) step = 0.01;
            if (double.IsNaN(first) || first <= 0 || first >= 1) first = 0.7;
            foreach (Leg leg in Legs(parameters))
            {
                double size = leg.Unit * leg.Count * leg.BuySell;
                for (double f = first; f <= 2 - first + 1e-9; f += step)
                {
                    // Underlying prices on the fund's price tick (0.001), as the server sends them.
                    double s = Math.Round(leg.S * f, 3);
                    double[] g = Price(leg, s);
                    double payoff = Math.Max(leg.CallPut == 1 ? s - leg.K : leg.K - s, 0);
                    table.Rows.Add(leg.Id, N(s), N(g[1] * size), N(g[2] * size), N(g[3] * size), N(g[4] * size), N(g[5] * size), N(g[0]),
                        N((payoff - leg.Market) * size), N((g[0] - leg.Market) * size));
                }
            }
            var set = new DataSet();
            set.Tables.Add(table);
            return set;
        }
        #endregion
    }
}
