/*
 * Two selection lists over NivelEducacion_TPP with the same columns. Unlike the other lists here,
 * the plain one takes and stores AgregarSeleccionar instead of AgregarItemTodo.
 */
using System;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Clase ListaSeleccionComun desde Interfaz hasta SP
    /// </summary>
    public class NivelEducacionLsSel : LsSel
    {
        public NivelEducacionLsSel(Motor MotorBD, Boolean AgregarSeleccionar)
            : base(MotorBD, "NivelEducacion_TPP", "CodNivelEducacion", "NivelEducacion", false)
        {
            this.AgregarSeleccionar = AgregarSeleccionar;
        }
    }

    public class NivelEducacionDepPlantaLsSel : LsSel
    {
        public NivelEducacionDepPlantaLsSel(Motor MotorBD, Boolean AgregarItemTodo)
            : base(MotorBD, "NivelEducacion_TPP", "CodNivelEducacion", "NivelEducacion", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            // Keeps only levels whose code this alias code maps to codsalida 1.
            Condicion = "CodNivelEducacion in (select CodEntrada from ALIASNUMERODET_TH where codaliasnumero= 'DPPLANVLEDON' and codsalida= 1)";
        }
    }
}
