/*
 * Builds an LsSel list over EvaluacionMotivo_TED that excludes the codes in a comma-separated
 * list. ListaNumerica checks the list inside the base-constructor argument, so an invalid list
 * stops construction before LsSel is built.
 */
using System;
using System.Globalization;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.ED.BD
{
    public class EvaluacionMotivoTipo2LsSel : LsSel
    {
        public EvaluacionMotivoTipo2LsSel(Motor MotorBD, bool AgregarItemTodo, string MotivoEvaluacion, string Tipo)
            : base(MotorBD,
                   "EvaluacionMotivo_TED",
                   "CodEvaluacionMotivo",
                   "EvaluacionMotivo",
                    " CodEvaluacionMotivo not in( " + ListaNumerica(MotivoEvaluacion) + ")" ,
                   "",
                   false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }

        /// <summary>
        /// Throws unless each comma-separated part parses as an invariant-culture number. For
        /// example, "3,7" passes and is returned unchanged, while "3,x" throws. Null or empty also
        /// throws, because it splits into one empty part.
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
