/*
 * Two selection lists over NivelContratacion_TPP. The plain one can keep only rows with ACTIVO =
 * 'S', and the DepPlanta one keeps codes mapped to codsalida 1 in ALIASNUMERODET_TH.
 */
using System;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Clase ListaSeleccionComun desde Interfaz hasta SP
    /// </summary>
    public class NivelContratacionLsSel : LsSel
    {
        public NivelContratacionLsSel(Motor MotorBD, Boolean AgregarItemTodo, Boolean SoloActivos = false)
            : base(MotorBD, "NivelContratacion_TPP", "CodNivelContratacion", "NivelContratacion", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            // With SoloActivos false, which is the default, Condicion is not set here, so whatever
            // LsSel already holds for it stays.
            if (SoloActivos)
                Condicion = "ACTIVO = 'S'";
        }
    }

    public class NivelContratacionDepPlantaLsSel : LsSel
    {
        public NivelContratacionDepPlantaLsSel(Motor MotorBD, Boolean AgregarItemTodo)
            : base(MotorBD, "NivelContratacion_TPP", "CodNivelContratacion", "NivelContratacion", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            Condicion = "CodNivelContratacion in (select CodEntrada from ALIASNUMERODET_TH where codaliasnumero= 'DPPLANVLCONT' and codsalida= 1)";
        }
    }
}
