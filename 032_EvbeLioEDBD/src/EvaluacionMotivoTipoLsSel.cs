/*
 * Builds an LsSel list over EvaluacionMotivo_TED limited to the codes in a comma-separated list.
 * ListaNumerica validates that list before the base constructor receives the filter text. The
 * second constructor uses the same filter and also sets Condicion to leave out one
 * CodEvaluacionMotivo.
 */
using System;
using System.Globalization;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.ED.BD
{
    public class EvaluacionMotivoTipoLsSel : LsSel
    {
        public EvaluacionMotivoTipoLsSel(Motor MotorBD, bool AgregarItemTodo,string MotivoEvaluacion,string Tipo)
            : base(MotorBD,
                   "EvaluacionMotivo_TED",
                   "CodEvaluacionMotivo",
                   "EvaluacionMotivo",
                    " CodEvaluacionMotivo in( "+ ListaNumerica(MotivoEvaluacion) +")" ,
                   "",
                   false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }

        /// <summary>
        /// After the base runs, Condicion is set from the given code; for example, 5 gives
        /// "CodEvaluacionMotivo&lt;&gt;5".
        /// </summary>
        public EvaluacionMotivoTipoLsSel(Motor MotorBD, bool AgregarItemTodo, string MotivoEvaluacion, string Tipo,decimal CodEvaluacionMotivo)
            : base(MotorBD,
                   "EvaluacionMotivo_TED",
                   "CodEvaluacionMotivo",
                   "EvaluacionMotivo",
                    " CodEvaluacionMotivo in( " + ListaNumerica(MotivoEvaluacion) + ")",
                   "",
                   false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
            Condicion = "CodEvaluacionMotivo<>" + CodEvaluacionMotivo.ToString();
        }

        /// <summary>
        /// Uses the same check as the exclusion list. "1,2" is returned as is, while "1,a", an
        /// empty string or null throws ArgumentException, since each part must parse.
        /// </summary>
        private static string ListaNumerica(string valor)
        {
            foreach (string parte in (valor ?? string.Empty).Split(','))
            {
                decimal numero;
                if (!decimal.TryParse(parte, NumberStyles.Number, CultureInfo.InvariantCulture, out numero))
                    throw new ArgumentException("Lista de códigos no válida.", "MotivoEvaluacion");
            }
            return valor;
        }
    }
} 
