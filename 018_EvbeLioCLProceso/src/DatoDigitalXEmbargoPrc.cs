/*
 * Forwards insert, delete, select and filter requests for DATODIGITALXEMBARGO_TCL rows to
 * DatoDigitalXEmbargoBD. Each call opens and disposes its own data object, so the class keeps no
 * state between calls. CrearModelo supplies a row to fill in before passing it to these methods.
 */
namespace EvbeLio.CL.Proceso
{
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Proceso;
    using EvbeLio.CL.BD;
    using System;

    public class DatoDigitalXEmbargoPrc : BasePrc
    {

        public DatoDigitalXEmbargoPrc(Motor MotorBD) : base(MotorBD)
        {
        }

        /// <summary>
        /// Builds a row in a new table of its own, with -1 in each decimal column, empty strings,
        /// an empty byte array and DateTime.MinValue.
        /// </summary>
        public DatoDigitalXEmbargoDs.DATODIGITALXEMBARGO_TCLRow CrearModelo() => new DatoDigitalXEmbargoDs.DATODIGITALXEMBARGO_TCLDataTable().AddDATODIGITALXEMBARGO_TCLRow(-1M, -1M, -1M, string.Empty, new byte[] { }, -1M, string.Empty, DateTime.MinValue);

        public DatoDigitalXEmbargoDs.DATODIGITALXEMBARGO_TCLRow Insertar(DatoDigitalXEmbargoDs.DATODIGITALXEMBARGO_TCLRow Modelo)
        {
            using (DatoDigitalXEmbargoBD DatoDigitalXEmbargoBD = new DatoDigitalXEmbargoBD(Motor))
            {
                return DatoDigitalXEmbargoBD.Insertar(Modelo);
            }
        }

        /// <summary>
        /// Returns the data layer's bool result as is.
        /// </summary>
        public bool Eliminar(DatoDigitalXEmbargoDs.DATODIGITALXEMBARGO_TCLRow Modelo)
        {
            using (DatoDigitalXEmbargoBD DatoDigitalXEmbargoBD = new DatoDigitalXEmbargoBD(Motor))
            {
                return DatoDigitalXEmbargoBD.Eliminar(Modelo);
            }
        }

        public DatoDigitalXEmbargoDs.DATODIGITALXEMBARGO_TCLRow Seleccionar(DatoDigitalXEmbargoDs.DATODIGITALXEMBARGO_TCLRow Modelo)
        {
            using (DatoDigitalXEmbargoBD DatoDigitalXEmbargoBD = new DatoDigitalXEmbargoBD(Motor))
            {
                return DatoDigitalXEmbargoBD.Seleccionar(Modelo);
            }
        }

        public DatoDigitalXEmbargoDs.DATODIGITALXEMBARGO_TCLDataTable Filtrar(DatoDigitalXEmbargoDs.DATODIGITALXEMBARGO_TCLRow Modelo)
        {
            using (DatoDigitalXEmbargoBD DatoDigitalXEmbargoBD = new DatoDigitalXEmbargoBD(Motor))
            {
                return DatoDigitalXEmbargoBD.Filtrar(Modelo);
            }
        }
    }
}
