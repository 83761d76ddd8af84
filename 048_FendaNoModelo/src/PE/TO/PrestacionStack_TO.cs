/*
 * Provides a stack that, while Funcion is set, records popped items as arguments and the next
 * pushed item as the result, and saves each step to FormulaResuelta. The caller sets Funcion, pops
 * the arguments and then pushes the result; that push stores the step and clears Funcion and
 * Parametros for the next step.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    public class FraccionFormula_TO
    {
        public string Funcion { get; set; }
        public List<object> Parametros { get; set; } = new List<object>();
        public object Valor { get; set; }

        public FraccionFormula_TO()
        {
        }

        public FraccionFormula_TO(string funcion, List<object> parametros, object valor)
        {
            Funcion = funcion;

            // Reverses the list because Pop records arguments top item first, so the reversal
            // restores push order. Example: push 2, push 3, set Funcion "suma", pop 3, pop 2, then
            // push 5, which saves ("SUMA", [2, 3], 5).
            for (int i = parametros.Count - 1; i >= 0; i--)
                Parametros.Add(parametros[i]);

            Valor = valor;
        }
    }
    public class PrestacionStack_TO : Stack
    {
        public string CodConcepto { get; set; }
        public DateTime FechaIni { get; set; }
        public DateTime FechaFin { get; set; }
        public decimal ValorFinal { get; set; }

        public string Funcion { get; set; }
        public object Valor { get; set; }

        public List<FraccionFormula_TO> FormulaResuelta { get; set; } = new List<FraccionFormula_TO>();
        public List<object> Parametros { get; set; } = new List<object>();

        public PrestacionStack_TO()
        {
        }

        public PrestacionStack_TO(int initialCapacity)
            : base(initialCapacity)
        {
        }

        public override object Pop()
        {
            var o = base.Pop();

            if (string.IsNullOrWhiteSpace(Funcion))
                return o;

            Parametros.Add(o);

            return o;
        }

        public override void Push(object obj)
        {
            base.Push(obj);

            if (string.IsNullOrWhiteSpace(Funcion))
                return;

            FormulaResuelta.Add(new FraccionFormula_TO(Funcion.ToUpperInvariant(), Parametros, obj));

            Funcion = string.Empty;
            // Safe to clear only because the new step copied the arguments into its own list.
            Parametros.Clear();
            Valor = null;
        }
    }
}
