/*
 * Two selection lists over AreaEducativaTecnica_TPP with the same columns. Both store
 * AgregarItemTodo, and the DepPlanta one also narrows the rows through Condicion.
 */
using System;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Clase ListaSeleccionComun desde Interfaz hasta SP
    /// </summary>
    public class AreaEducativaTecnicaLsSel : LsSel
    {
        public AreaEducativaTecnicaLsSel(Motor MotorBD, Boolean AgregarItemTodo)
            : base(MotorBD, "AreaEducativaTecnica_TPP", "CodAreaEducativaTecnica", "AreaEducativaTecnica", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }

    public class AreaEducativaTecnicaDepPlantaLsSel : LsSel
    {
        public AreaEducativaTecnicaDepPlantaLsSel(Motor MotorBD, Boolean AgregarItemTodo)
            : base(MotorBD, "AreaEducativaTecnica_TPP", "CodAreaEducativaTecnica", "AreaEducativaTecnica", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            // Same rule as the AreaEducativa DepPlanta list, with its own alias code: a code stays
            // only if ALIASNUMERODET_TH maps it to codsalida 1.
            Condicion = "CodAreaEducativaTecnica in (select CodEntrada from ALIASNUMERODET_TH where codaliasnumero= 'DPPLANVLAREAEDUTEC' and codsalida= 1)";
        }
    }
}
