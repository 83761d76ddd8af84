/*
 * Stores files uploaded for manual procedures on the NAS and records them. A bulk file is saved
 * under a timestamped name and queued as a request for a background class. A single supporting
 * document is saved in the claim's folder under the next consecutive number and registered in the
 * database.
 */
using Newtonsoft.Json;
using FendaNo.BD;
using FendaNo.BD.PE;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FendaNo.Proceso.AH;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using System.IO;
using RepositorioNAS = FendaNo.Proceso.HG.TO.RepositorioNASPrc;

namespace FendaNo.Proceso.PE
{
    public class TramiteManualPrc : BasePrc
    {
        private readonly TramiteManualBD _tramiteManualBD;
        private readonly RepositorioNAS _repositorioNAS;
        private readonly PeticionPrc _peticionPrc;


        public TramiteManualPrc(Motor motor) : base(motor)
        {
            _tramiteManualBD = new TramiteManualBD(motor);
            _repositorioNAS = new RepositorioNAS(Motor);
            _peticionPrc = new PeticionPrc(motor);
        }

        /// <summary>
        /// Returns the identifier produced by InsertarAFM for the queued request.
        /// </summary>
        public async Task<decimal> CargarArchivoProcesoMasivo(string nombreActual, Stream stream)
        {
            if (stream == null)
                throw new ApplicationException("El documento no puede venir vacio");

            // The extension is the text after the last dot; a name with no dot uses the whole name
            // as the extension.
            string[] partes = nombreActual.Split('.');
            string ext = partes[partes.Length - 1];
            // Names differ only per second, so two uploads in the same second get the same name.
            string nuevoNombre = $"TM-CM-{DateTime.Now.ToString("yyyyMMddHHmmss")}.{ext}";

            _repositorioNAS.CargarDocumento($"TramiteManual", stream, nuevoNombre);

            // The single parameter passes the stored file name to the background class named in
            // Clase.
            List<PeticionFMParametro> parametros = new List<PeticionFMParametro>
            {
                new PeticionFMParametro()
                {
                    Posicion = 0,
                    Tipo = "C",
                    Valor = nuevoNombre,
                },
            };

            var peticionFM = new PeticionFM
            {
                Parametros = parametros,
                CterEspeciales = true,
                ArchivoBase = false,
                Clase = "TramiteManualProcesoMasivoPrc"
            };

            var peticion = new Peticion_MH
            {
                PETICION = $"TramiteManual({nombreActual})",
                PARAMXML = JsonConvert.SerializeObject(peticionFM),
            };

            return await _peticionPrc.InsertarAFM(peticion);
        }

        /// <summary>
        /// The file is stored before the database row is inserted, so a failed insert leaves the
        /// file on the share.
        /// </summary>
        public void CargarDocumento(decimal codPrestacion, string nombreActual, Stream stream)
        {
            if(stream==null)
                throw new ApplicationException("El documento no puede venir vacio");

            decimal consecutivo = _tramiteManualBD.OtroDocumentoUltimoConsecutivo(codPrestacion);

            string[] partes = nombreActual.Split('.');
            string ext= partes[partes.Length-1];
            // The prefix increment keeps the name and the stored number equal: a last number of 4
            // gives "TM-AA-5.pdf" and stores 5.
            string nuevoNombre = $"TM-AA-{++consecutivo}.{ext}";

            // The "#0" format drops decimals, so claim 123 maps to OtrosDocumentos\123.
            string subcarpeta = Path.Combine("OtrosDocumentos", codPrestacion.ToString("#0"));


            _repositorioNAS.CargarDocumento(subcarpeta, stream, nuevoNombre);

            _tramiteManualBD.InsertarOtroDocumento(codPrestacion, consecutivo, 3, nombreActual, nuevoNombre, subcarpeta);




        }
    }


}
