/*
 * Wraps DatoDigitalXParticipanteBD for participant digital-data rows, all typed as
 * DATODIGITALXPARTICIPANTEG_TBSRow. CrearModelo yields a placeholder row that callers fill in
 * before passing it to Insertar, Seleccionar or one of the three Eliminar variants. Filtrar
 * instead queries by team code and document number. Every operation creates and disposes a fresh
 * BD object, passing it the esHumanoEL flag.
 */
using EvbeLio.EL.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System;

namespace EvbeLio.EL.Proceso
{
    public class DatoDigitalXParticipantePrc : BasePrc
    {
        /// <summary>
        /// The field is public and writable, so a change after construction affects every later
        /// call on this instance.
        /// </summary>
        public bool esHumanoEL = false;
        public DatoDigitalXParticipantePrc(EVROLIN.HG.BD.Motor MotorBD, bool HumanoEL) : base(MotorBD)
        {
            esHumanoEL = HumanoEL;
        }

        /// <summary>
        ///  Crea un modelo 
        /// </summary>
        /// <returns>Modelo vacio con valores por defecto</returns>
        public DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTEG_TBSRow CrearModelo()
        {
            // The row is added to a new table that holds only this row. Numeric fields get -1,
            // text fields empty strings, the binary field an empty array and the date
            // DateTime.MinValue. Callers then overwrite only what they need; for example, Borrar
            // in InscripcionActividadPrc sets just CODEQUIPO before EliminarEquipo.
            return new DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTEG_TBSDataTable().
                AddDATODIGITALXPARTICIPANTEG_TBSRow
                (
                -1,
                String.Empty,
                -1,
                String.Empty,
                new byte[] { },
                -1,
                String.Empty,
                DateTime.MinValue,
                -1
                );
        }

        public DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTEG_TBSRow Insertar(DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTEG_TBSRow Modelo)
        {
            using (var newDatoDigitalXParticipanteBD = new DatoDigitalXParticipanteBD(Motor, esHumanoEL))
            {
                return newDatoDigitalXParticipanteBD.Insertar(Modelo);
            }
        }

        public Boolean Eliminar(DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTEG_TBSRow Modelo)
        {
            using (var newDatoDigitalXParticipanteBD = new DatoDigitalXParticipanteBD(Motor, esHumanoEL))
            {
                return newDatoDigitalXParticipanteBD.Eliminar(Modelo);
            }
        }

        public Boolean EliminarEquipo(DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTEG_TBSRow Modelo)
        {
            using (var newDatoDigitalXParticipanteBD = new DatoDigitalXParticipanteBD(Motor, esHumanoEL))
            {
                return newDatoDigitalXParticipanteBD.EliminarEquipo(Modelo);
            }
        }

        public Boolean EliminarParticipante(DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTEG_TBSRow Modelo)
        {
            using (var newDatoDigitalXParticipanteBD = new DatoDigitalXParticipanteBD(Motor, esHumanoEL))
            {
                return newDatoDigitalXParticipanteBD.EliminarParticipante(Modelo);
            }
        }

        public DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTEG_TBSRow Seleccionar(DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTEG_TBSRow Modelo)
        {
            using (var newDatoDigitalXParticipanteBD = new DatoDigitalXParticipanteBD(Motor, esHumanoEL))
            {
                return newDatoDigitalXParticipanteBD.Seleccionar(Modelo);
            }
        }

        public DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTEG_TBSDataTable Filtrar(decimal codEquipo, string NumDocumento)
        {
            using (var newDatoDigitalXParticipanteBD = new DatoDigitalXParticipanteBD(Motor, esHumanoEL))
            {
                return newDatoDigitalXParticipanteBD.Filtrar(codEquipo, NumDocumento);
            }
        }
    }
}
