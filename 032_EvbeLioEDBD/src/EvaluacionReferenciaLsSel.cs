/*
 * Builds an LsSel list over EVALUACIONEMPLEADO2_VED restricted to one codevaluacion and one
 * CodEmpleado. Numero validates each value before it is written into the filter text.
 */
using System;
using System.Globalization;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.ED.BD
{
    public class EvaluacionReferenciaLsSel : LsSel
    {
        public EvaluacionReferenciaLsSel(Motor MotorBD, bool AgregarItemTodo,string CodEvaluacion,string CodEmpleado)
            : base(MotorBD,
                   "EVALUACIONEMPLEADO2_VED",
                   "CODEVALUACION",
                   "EVALUACION",
                   " codevaluacion=" + Numero(CodEvaluacion) + " and CodEmpleado="+ Numero(CodEmpleado),
                   "",

                   false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }

        /// <summary>
        /// Accepts a single invariant-culture number and rejects any comma, since
        /// NumberStyles.Number would otherwise accept "1,000" as a thousands group. Null fails
        /// TryParse and throws before Contains is reached.
        /// </summary>
        private static string Numero(string valor)
        {
            decimal numero;
            if (!decimal.TryParse(valor, NumberStyles.Number, CultureInfo.InvariantCulture, out numero) || valor.Contains(","))
                throw new ArgumentException("Código no válido.");
            return valor;
        }
    }
} 
