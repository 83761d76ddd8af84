/*
 * Reads and writes a claim's other-document rows through the PE context taken from the motor.
 * Callers read the highest consecutive, then insert a row with the consecutive they pass in.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using System;
using System.Linq;

namespace FendaNo.BD.PE
{
    /// <summary>
    /// Otros documentos del trámite manual (PREOTRODOCUMENTO_TPE), lo que llama TramiteManualPrc.CargarDocumento.
    /// </summary>
    public class TramiteManualBD : BaseBD
    {
        readonly PEContexto _contexto;
        public TramiteManualBD(Motor motor) : base(motor)
        {
            this._contexto = motor.PEContexto;
        }

        /// <summary>
        /// El último consecutivo de los otros documentos de la prestación; 0 si no tiene ninguno.
        /// </summary>
        public decimal OtroDocumentoUltimoConsecutivo(decimal codPrestacion)
        {
            // The cast to decimal? makes Max return null instead of throwing when the claim has no
            // rows, and ?? turns that into 0. Consecutives 1, 2 and 5 give 5.
            return _contexto.PreOtroDocumento_MPE.Where(x => x.CODPRESTACION == codPrestacion)
                .Select(x => (decimal?)x.CONSECUTIVO).Max() ?? 0;
        }

        public void InsertarOtroDocumento(decimal codPrestacion, decimal consecutivo, decimal codTipoPreOtroDocumento, string nombreOriginal, string nombre, string ruta)
        {
            // User and date are stamped here, while the consecutive is stored exactly as the
            // caller gives it.
            _contexto.PreOtroDocumento_MPE.Add(new PreOtroDocumento_MPE
            {
                CODPRESTACION = codPrestacion,
                CONSECUTIVO = consecutivo,
                CODTIPOPREOTRODOCUMENTO = codTipoPreOtroDocumento,
                NOMBREORIGINAL = nombreOriginal,
                NOMBRE = nombre,
                RUTA = ruta,
                USUARIO = Motor.Usuario,
                FECHA = DateTime.Now,
            });
            _contexto.SaveChanges();
        }
    }
}
