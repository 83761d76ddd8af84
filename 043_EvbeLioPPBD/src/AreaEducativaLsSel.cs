/*
 * Two selection lists over AreaEducativa_TPP pass LsSel a table, a code column and a description
 * column, and store the caller's AgregarItemTodo flag. The DepPlanta one also sets a Condicion.
 */
using System;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Clase ListaSeleccionComun desde Interfaz hasta SP
    /// </summary>
    public class AreaEducativaLsSel : LsSel
    {
        public AreaEducativaLsSel(Motor MotorBD, Boolean AgregarItemTodo)
            : base(MotorBD, "AreaEducativa_TPP A", "A.CodAreaEducativa", "A.AreaEducativa", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }

    public class AreaEducativaDepPlantaLsSel : LsSel
    {
        public AreaEducativaDepPlantaLsSel(Motor MotorBD, Boolean AgregarItemTodo)
            : base(MotorBD, "AreaEducativa_TPP", "CodAreaEducativa", "AreaEducativa", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            // Only codes listed as CodEntrada under this alias code with codsalida 1 are offered;
            // the subquery uses bare column names because this list declares no table alias.
            Condicion = "CodAreaEducativa in (select CodEntrada from ALIASNUMERODET_TH where codaliasnumero= 'DPPLANVLAREAEDU' and codsalida= 1)";
        }
    }
}
