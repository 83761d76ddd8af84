/*
 * Assembles the sancion mora model for an OT prestacion: the stored record, current and previous
 * liquidation items and details filtered by configured factors, attached files and permission
 * flags. Each attached file gets a PeticionArchivo in one of two ways. If it is already stored,
 * its bytes are read from the NAS repository. If not, it is taken from the report petition, and a
 * finished petition is uploaded to the NAS and its location written back to the database.
 * TieneSancionMoraPagoSED and the factor list both rely on configuration read through Motor.
 */
using FendaNo.BD;
using FendaNo.BD.PE.TO;
using FendaNo.BD.PP.TO;
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso.HG.TO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FendaNo.Proceso.PE.TO
{
    public class PreOTSancionMoraPrc : BasePrc
    {
        private readonly PreOTSancionMoraBD_TO _preOtSancionMoraBD;
        private readonly PrestacionOTPrc _prestacionOTPrc;
        private readonly ReportePrc _reportePrc;
        private readonly RepositorioNASPrc _repositorioNASPrc;

        public PreOTSancionMoraPrc(Motor motor) : base(motor)
        {
            _preOtSancionMoraBD = new PreOTSancionMoraBD_TO(Motor);
            _prestacionOTPrc = new PrestacionOTPrc(Motor);
            _reportePrc = new ReportePrc(Motor);
            _repositorioNASPrc = new RepositorioNASPrc(motor);
        }

        public PrestacionOTSancionMora_M_TO CargarSancionMora(decimal codPrestacion, bool esHumanoEL = false)
        {
            var modelo = new PrestacionOTSancionMora_M_TO { CodPrestacion = codPrestacion };

            var prestacionOTLet = _prestacionOTPrc.SeleccionarPrestacionOT(codPrestacion);

            modelo.PreOTSancionMora = _preOtSancionMoraBD.SeleccionarPreOTSancionMora(codPrestacion);

            // The alias key depends on esHumanoEL. The keys of that alias become the factor codes
            // used to filter both liquidation detail lists, and there is an empty list when the
            // alias returns nothing.
            var codSerEmpLet = esHumanoEL ? "PENOTLIQ_SMHEL" : "PENOTLIQ_SMSED";
            var factores = Motor.LeerAliasNumeroEF_TO(codSerEmpLet)?.Select(x => x.Key)?.ToList() ?? new List<string>();

            modelo.PrestacionLiquidacionActual = _preOtSancionMoraBD.SeleccionarLiquidacionItemActual(prestacionOTLet.CODPRESTACION);
            modelo.PrestacionLiquidacionDetListaActual = _preOtSancionMoraBD.SeleccionarLiquidacionDetActual(prestacionOTLet.CODPRESTACION, factores);

            modelo.PrestacionLiquidacionAnterior = _preOtSancionMoraBD.SeleccionarLiquidacionItemAnterior(prestacionOTLet.CODPRESTACION);
            modelo.PrestacionLiquidacionDetListaAnterior = _preOtSancionMoraBD.SeleccionarLiquidacionDetAnterior(prestacionOTLet.CODPRESTACION, factores);

            var lista = _preOtSancionMoraBD.SeleccionarPreOTSancionMoraArchivoLista(codPrestacion);

            // Only the first file of type 1 is used as the request answer. Type 2 files are all
            // kept as payment supports.
            modelo.RespuestaSolicitudArchivo = lista?.FirstOrDefault(x => x.CODTIPOARCHIVO == 1);
            if (modelo.RespuestaSolicitudArchivo != null)
                CargarArchivosSancionMora(_reportePrc, modelo.RespuestaSolicitudArchivo);

            // This is null when the file list is null; the loop below falls back to an empty list
            // so it does not throw.
            modelo.SoportePagoArchivoLista = lista?.Where(x => x.CODTIPOARCHIVO == 2)?.ToList();
            foreach (var archivoMPE in modelo.SoportePagoArchivoLista ?? new List<PreOTSancionMoraArchivo_MPE_TO>())
                CargarArchivosSancionMora(_reportePrc, archivoMPE);

            modelo.PuedeGenerarYEnviarResultado = prestacionOTLet.CODESTADOPRESTACION == (int)PrestacionProceso.PensionadoCalificando;

            // TieneSancionMoraPagoSED throws when its configuration key is empty, so loading the
            // whole model fails in that case.
            var existeSancionMora = TieneSancionMoraPagoSED(codPrestacion);

            modelo.PuedeReliquidar = prestacionOTLet.CODESTADOPRESTACION == (int)PrestacionProceso.Liquidado && existeSancionMora;

            // Looks up the answer catalog entry matching the stored answer code, using 0 when
            // there is no record. FinalizaProceso stays null when no entry matches.
            modelo.FinalizaProceso = _preOtSancionMoraBD.SeleccionarSancionMoraRespuestaLista()?.FirstOrDefault(x => x.CODSANCIONMORARESPUESTA == (modelo.PreOTSancionMora?.CODSANCIONMORARESPUESTA ?? 0))?.FINALIZAPROCESO;

            return modelo;
        }

        private void CargarArchivosSancionMora(ReportePrc reportePrc, PreOTSancionMoraArchivo_MPE_TO archivo)
        {
            // A file with name, original name and route is read from the NAS and wrapped as a
            // finished ("T") petition in memory. Without them it falls back to the report
            // petition.
            if (!string.IsNullOrWhiteSpace(archivo.NOMBREORIGINAL) && !string.IsNullOrWhiteSpace(archivo.NOMBRE) && !string.IsNullOrWhiteSpace(archivo.RUTA))
            {
                var archivoStream = DescargarDocumento(archivo.NOMBRE, archivo.RUTA);

                archivo.PeticionArchivo = new PeticionArchivo_M_TO();
                archivo.PeticionArchivo.CODPETICION = archivo.CODPETICION.GetValueOrDefault();
                // PETICION is the text before the first dot and FORMATO the text after the last
                // dot. For example "acta.final.pdf" gives "acta" and "pdf"; a name with no dot
                // gives the whole name for both.
                archivo.PeticionArchivo.PETICION = archivo.NOMBREORIGINAL.Split('.')[0];
                archivo.PeticionArchivo.FORMATO = archivo.NOMBREORIGINAL.Split('.')[archivo.NOMBREORIGINAL.Split('.').Length - 1];
                archivo.PeticionArchivo.ESTADO = "T";
                using (var ms = new MemoryStream())
                {
                    archivoStream.CopyTo(ms);
                    archivo.PeticionArchivo.ARCHIVOBYTE = ms.ToArray();
                }
            }
            else if (archivo.CODPETICION != null)
            {
                archivo.PeticionArchivo = reportePrc.SeleccionarPeticionArchivo(archivo.CODPETICION.Value);

                if (archivo.PeticionArchivo == null)
                    throw new ApplicationException($"No fue posible cargar la petición con código {archivo.CODPETICION.Value}");

                // A finished petition whose file has not yet been stored is uploaded now, so later
                // loads take the NAS branch above.
                if (archivo.PeticionArchivo.ESTADO == "T" && (string.IsNullOrWhiteSpace(archivo.NOMBREORIGINAL) || string.IsNullOrWhiteSpace(archivo.NOMBRE) || string.IsNullOrWhiteSpace(archivo.RUTA)))
                {
                    CargarRespuestaArchivo(archivo.PeticionArchivo, archivo.CODPRESTACION, archivo.CODARCHIVO);
                }
            }
        }

        public Stream DescargarDocumento(string nombre, string ruta)
        {
            return _repositorioNASPrc.DescargarDocumento(ruta, nombre);
        }

        /// <summary>
        /// Uploads the petition bytes under OtrosTramites/&lt;prestacion&gt;/SancionMora, then
        /// records the names and route. The database update runs only after the upload call
        /// returns. Any exception is rethrown as an ApplicationException that keeps only the
        /// message.
        /// </summary>
        private void CargarRespuestaArchivo(PeticionArchivo_M_TO peticionArchivo, decimal codPrestacion, decimal codArchivo)
        {
            try
            {
                string nombreArchivoOriginal = peticionArchivo.NOMBREARCHIVOCORTO;

                var estreamArchivo = new MemoryStream(peticionArchivo.ARCHIVOBYTE);
                var nombrereal = this.ObtenerNombreArchivo(nombreArchivoOriginal, codPrestacion, codArchivo);

                string rutaRelativa = Path.Combine("OtrosTramites", codPrestacion.ToString("#0"), "SancionMora");
                _repositorioNASPrc.CargarDocumento(rutaRelativa, estreamArchivo, nombrereal);

                this._preOtSancionMoraBD.ActualizarRespuestaArchivo(codPrestacion, codArchivo, nombreArchivoOriginal, nombrereal, rutaRelativa);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error guardando el documento en el repositorio: " + ex.Message);
            }
        }

        private bool TieneSancionMoraPagoSED(decimal codPrestacion)
        {
            var codFactorPagoSED = Motor.LeerConfiguracion2EF_TO("PREOTSM_FACPAGSED", "");
            if (string.IsNullOrWhiteSpace(codFactorPagoSED))
                throw new ApplicationException("No fue posible cargar el código de factor que corresponde a los pagos de la entidad");

            var prestacionLiquidacionDetLista = _prestacionOTPrc.SeleccionarLiquidacionDet(codPrestacion);

            // The configured factor code is compared as a string with each liquidation detail
            // CODFACTOR.
            return prestacionLiquidacionDetLista.Any(x => x.CODFACTOR == codFactorPagoSED);
        }

        private string ObtenerNombreArchivo(string nombreOriginal, decimal codPrestacion, decimal codArchivo)
        {
            var v = nombreOriginal.Split('.');
            var extension = v[^1];
            // Keeps only the extension after the last dot: "respuesta.PDF" with prestacion 123 and
            // file 4 gives "PREOT-SM-123-4.PDF".
            return $"PREOT-SM-{codPrestacion:#0}-{codArchivo:#0}.{extension}";
        }
    }
}
