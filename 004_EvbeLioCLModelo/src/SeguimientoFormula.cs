using System;
using System.Collections.Generic;

namespace EvbeLio.CL.Modelo
{
    /// <summary>
    /// One traced calculation step: the function, its operands in push order, and the pushed
    /// result.
    /// </summary>
    public class SeguimientoFormula
    {
        /// <summary>
        /// Función que se ejecutó.
        /// </summary>
        public string Funcion { get; set; }

        /// <summary>
        /// Lista de parámetros de entrada en MyStack.Pop()
        /// </summary>
        public List<Object> Parametros { get; set; } = new List<object>();

        /// <summary>
        /// Valor resultado en MyStack.Push
        /// </summary>
        public object Valor { get; set; }


        public SeguimientoFormula()
        {

        }

        public SeguimientoFormula(string funcion, List<Object> parametros, object valor)
        {
            Funcion = funcion;
            // Copied in reverse because pops arrive last-operand-first. For example, popping 3
            // then 2 is stored as 2, 3. The entry keeps its own list, so the caller clearing its
            // list leaves this entry intact.
            for (int i = parametros.Count-1; i >= 0; i--)
                Parametros.Add(parametros[i]);
            Valor = valor;
        }
    }
}
