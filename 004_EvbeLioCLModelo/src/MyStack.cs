using System;
using System.Collections;
using System.Collections.Generic;

namespace EvbeLio.CL.Modelo
{
    /// <summary>
    /// Stack that records every calculation step in FormulaResuelta. Only Push and Pop are tracked;
    /// Peek and Clear are not recorded.
    /// </summary>
    public class MyStack : Stack
    {
        public MyStack() : base()
        {
        }

        public MyStack(int initialCapacity) : base(initialCapacity)
        {
        }

        /// <summary>
        /// Lista de formulas para rastreo de concepto.
        /// </summary>
        public List<SeguimientoFormula> FormulaResuelta { get; set; } = new List<SeguimientoFormula>();

        /// <summary>
        /// Código del concepto que se está liquidando.
        /// </summary>
        public string CodConcepto { get; set; }
                
        /// <summary>
        /// Fecha inicial del concepto que se está liquidando.
        /// </summary>
        public DateTime FechaIni { get; set; }

        /// <summary>
        /// Fecha final del concepto que se está liquidando.
        /// </summary>
        public DateTime FechaFin { get; set; }

        /// <summary>
        /// Valor final del concepto que se está liquidando.
        /// </summary>
        public decimal ValorFinal { get; set; }

        /// <summary>
        /// Funcion que se va a ejecutar en MyStack.Push(). Sin paréntesis. Se usa para MyStack.FormulaResuelta.
        /// </summary>
        public string Funcion { get; set; }

        /// <summary>
        /// Valor final de resolver la función en MyStack.Push(). Se usa para MyStack.FormulaResuelta.
        /// </summary>
        public object Valor { get; set; }

        /// <summary>
        /// Lista de parámetros retirados de la pila anterior con MyStack.Pop(). Se usa para MyStack.FormulaResuelta.
        /// </summary>
        public List<object> Parametros { get; set; } = new List<object>();

        /// <summary>
        /// Each popped operand is collected until the next Push, which takes them all as that
        /// step's parameters.
        /// </summary>
        public override object Pop()
        {
            object p = base.Pop();
            Parametros.Add(p);
            return p;
        }

        /// <summary>
        /// Records first and then resets, so the next step starts empty. This happens on every
        /// push, even a plain operand, which is logged with no Funcion.
        /// </summary>
        public override void Push(object obj)
        {
            FormulaResuelta.Add(new SeguimientoFormula(Funcion, Parametros, obj));
            Funcion = string.Empty;
            Parametros.Clear();
            Valor = null;
            base.Push(obj);
        }
    }
}
