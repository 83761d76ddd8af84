/*
 * Gives access to health-program participant lookups by document number: the participant's name
 * and document type code. Both calls go to a ParticipanteProgramaSaludBD created in the
 * constructor with the same Motor and released together with this object.
 */
namespace EvbeLio.SS.Proceso
{
    public class ParticipanteProgramaSaludPrc : EVROLIN.HG.Proceso.BasePrc
    {
        EvbeLio.SS.BD.ParticipanteProgramaSaludBD bdParticipanteProgramaSalud;

        public ParticipanteProgramaSaludPrc(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            bdParticipanteProgramaSalud = new EvbeLio.SS.BD.ParticipanteProgramaSaludBD(MotorBD);
        }

        /// <summary>
        /// The inner object is disposed only when disposing is true. Its reference is cleared in
        /// either case, so calling either lookup after Dispose fails on a null reference.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                bdParticipanteProgramaSalud.Dispose();
            bdParticipanteProgramaSalud = null;

            base.Dispose(disposing);
        }

        public string ObtenerNombreParticipante(string NumDocParticipante)
        {
            return bdParticipanteProgramaSalud.ObtenerNombreParticipante(NumDocParticipante);
        }

        public decimal ObtenerCodTipoDocumentoParticipante(string NumDocParticipante)
        {
            return bdParticipanteProgramaSalud.ObtenerCodTipoDocumentoParticipante(NumDocParticipante);
        }

    }
}
