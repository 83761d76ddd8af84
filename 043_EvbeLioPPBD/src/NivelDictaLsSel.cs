/*
 * Two selection lists over NivelDicta_TPP. The plain one uses the table alias N in its columns,
 * while the DepPlanta one adds a Condicion on bare column names.
 */
using System;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Clase ListaSeleccionComun desde Interfaz hasta SP
    /// </summary>
    public class NivelDictaLsSel : LsSel
    {
        public NivelDictaLsSel(Motor MotorBD, Boolean AgregarItemTodo)
            : base(MotorBD, "NivelDicta_TPP N", "N.CodNivelDicta", "N.NivelDicta", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
    public class NivelDictaDepPlantaLsSel : LsSel
    {
        public NivelDictaDepPlantaLsSel(Motor MotorBD, Boolean AgregarItemTodo)
            : base(MotorBD, "NivelDicta_TPP", "CodNivelDicta", "NivelDicta", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            // A level is offered only if its code is a CodEntrada under this alias code with
            // codsalida 1.
            Condicion = "CodNivelDicta in (select CodEntrada from ALIASNUMERODET_TH where codaliasnumero= 'DPPLANVLDICT' and codsalida= 1)";
        }
    }
}
