/*
 * Adds to the partial evaluator class a private enum naming five token states, from none to
 * function.
 */
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.Proceso;

namespace EvbeLio.CL.Proceso
{
    public partial class EvaluadorProPrc : BasePrc
    {
        /// <summary>
        /// Values are explicit from 0 to 4, and NONE is 0, so an unassigned field of this type
        /// reads as NONE.
        /// </summary>
        private enum EnumState
        {
            NONE = 0,
            OPERAND = 1,
            OPERATOR = 2,
            UNARYOP = 3,
            FUNCTION = 4
        }
    }
}
