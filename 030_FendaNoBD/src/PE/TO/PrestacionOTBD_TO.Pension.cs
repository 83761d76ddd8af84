/*
 * Updates pension rows of PrestacionOTPen_MPE through the shared _peContexto. Each method finds
 * the first row whose CODPRESTACION matches the given code, sets one or more columns on it and
 * calls SaveChanges to write them. The methods stand alone and need no call order, and a missing
 * row means no column is changed.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using System;
using System.Linq;

namespace FendaNo.BD.PE.TO
{
    public partial class PrestacionOTBD_TO:BaseBD
    {
        /// <summary>
        /// esCuotaParte is stored exactly as given; when no row matches, SaveChanges is skipped, so
        /// nothing is written.
        /// </summary>
        public void ActualizarPrestacionPensionCuotaParte(decimal codPrestacion, string esCuotaParte)
        {
            var prestacionMedica = _peContexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (prestacionMedica != null)
            {
                prestacionMedica.ESCUOTAPARTE = esCuotaParte;
                _peContexto.SaveChanges();
            }
        }

        /// <summary>
        /// A null fechaStatus is written as is, which clears the stored date.
        /// </summary>
        public void ActualizarFechaStatus(decimal codPrestacion, DateTime? fechaStatus)
        {
            var prestacionMedica = _peContexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (prestacionMedica == null)
            {
                return;
            }
            prestacionMedica.FECHASTATUS = fechaStatus;
            _peContexto.SaveChanges();
        }

        public void ActualizarRadicadosPensionRefOT(PrestacionOTData_M_TO respuesta)
        {

            // Only the exact, case-sensitive value PEN updates a row; any other Tipo leaves the
            // row untouched.
            if (respuesta.Tipo == "PEN")
            {
            var prestacionMedica = _peContexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == respuesta.CodPrestacion);

                if (prestacionMedica != null)
                {
                prestacionMedica.FECHASTATUS = respuesta.FechaStatus;
                prestacionMedica.VALORMESADASTATUS = respuesta.ValorMesadaStatus;
                prestacionMedica.FECHAEFECTIVIDAD = respuesta.FechaEfectividad;
                // The efectividad amounts go to VALORMESADA and VALORMESADAREF, column names that
                // lack the EFECTIVIDAD part.
                prestacionMedica.VALORMESADA = respuesta.ValorMesadaEfectividad;
                prestacionMedica.FECHARESOLUCIONREF = respuesta.FechaResolucion;
                prestacionMedica.NUMRESOLUCIONREF = respuesta.NumResolucion;
                prestacionMedica.NUMVINCULACIONREF = respuesta.NumVinculacionRef;
                prestacionMedica.IDENTIFICADOREF = respuesta.Identificador;
                prestacionMedica.FECHAPRESCRIPCIONOT = respuesta.FechaPrescripcion;
                prestacionMedica.FECHASTATUSREF = respuesta.FechaStatusRef;
                prestacionMedica.VALORMESADASTATUSREF = respuesta.ValorMesadaStatusRef;
                prestacionMedica.FECHAEFECTIVIDADREF = respuesta.FechaEfectividadRef;
                prestacionMedica.VALORMESADAREF = respuesta.ValorMesadaEfectividadRef;
                prestacionMedica.FECHAPRESCRIPCIONREF = respuesta.FechaPrescripcionRef;
                }


            }

            // Runs for every Tipo, even when no row was found, so it also commits whatever else is
            // already pending on _peContexto.
            _peContexto.SaveChanges();
        }
    }
}
