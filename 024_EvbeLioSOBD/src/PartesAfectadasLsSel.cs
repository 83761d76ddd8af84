/*
 * Configures LsSel with table INVENFERMEDADLABPARAFECT_TSS, columns CODPARTEAFECTADA and
 * PARTEAFECTADA, and the caller's condition; the caller's flag then sets AgregarSeleccionar.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class PartesAfectadasLsSel : LsSel
    {
        public PartesAfectadasLsSel(Motor motor, bool bAgregarSeleccionar, string Condicion)
            : base(motor, "INVENFERMEDADLABPARAFECT_TSS", "CODPARTEAFECTADA", "PARTEAFECTADA", Condicion, "", false)
        {
            AgregarSeleccionar = bAgregarSeleccionar;
        }
    }
}
