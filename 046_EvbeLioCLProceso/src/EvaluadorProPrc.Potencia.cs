/*
 * Raises the last liquidated payment value of a concept to a power, taking the exponent either as
 * an integer literal or as another concept's last payment value.
 */
using System;
using EVROLIN.HG.Proceso;

namespace EvbeLio.CL.Proceso
{
    public partial class EvaluadorProPrc : BasePrc
    {
        private double PotenciaFuncion(string CodConcepto, string Potencia)
        {
            string key = string.Format("PotenciaFuncion({0},{1})", CodConcepto, Potencia);
            // A result already stored in CacheFunciones under this key is returned without
            // querying payments.
            if (CacheFunciones.ContainsKey(key)) return (double)CacheFunciones[key];
            double result;
            var Cantidad = (double)ValorUltimoPagoLiq(CodConcepto);
            // When the exponent names the same concept, the amount is raised to itself; for
            // example, 2 gives 4.
            if (CodConcepto == Potencia)
            {
                return Math.Pow(Cantidad, Cantidad);
            }
            // Only whole numbers count as literal exponents, so "2.5" fails parsing and is looked
            // up as a concept code.
            if (IsNumeric(Potencia))
            {
                result = Math.Pow(Cantidad, Convert.ToDouble(Potencia));
            }
            else
            {
                var exp = (double)ValorUltimoPagoLiq(Potencia);
                result = Math.Pow(Cantidad, exp);
            }

            return result;
        }

        public static bool IsNumeric(string valor)
        {
            int result;
            // Decimal text returns false because only int parsing is tried.
            return int.TryParse(valor, out result);
        }

    }
}
