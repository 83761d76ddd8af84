/*
 * Builds the act listing model for an "otros trámites" prestacion and streams a stored act
 * document. CargarPresOTActoEL validates the prestacion, resolves a connection string from the
 * employee's last entity, then copies type, procedure and name fields and lists the acts with that
 * connection. DescargarDocumento reads the act row and fetches its file from
 * OtrosTramites/<prestacion>/Acto through PensionDocumentoNasPrc.
 */
using FendaNo.BD;
using FendaNo.BD.PE.TO;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso.PP.TO;
using System;
using System.Collections.Generic;
using System.IO;

namespace FendaNo.Proceso.PE.TO
{
    public class PresOTActoPrc : BasePrc
    {
        private readonly PresOTActoBD_TO _preOTActoBD;
        private readonly PresOTRespuestaBD_TO _presOTRespuestaBD;

        public PresOTActoPrc(Motor motor) : base(motor)
        {
            _preOTActoBD = new PresOTActoBD_TO(motor);
            _presOTRespuestaBD = new PresOTRespuestaBD_TO(motor);
        }

        public PresOTActoEL_M_TO CargarPresOTActoEL(decimal codPrestacion)
        {
            var modelo = new PresOTActoEL_M_TO { CodPrestacion = codPrestacion };

            #region Validaciones
            var presOTDatosGenerales_M_TO = _presOTRespuestaBD.SeleccionarPresOTDatosGenerales(codPrestacion);
            // Unlike CargarPensionActoEL, the null check runs before the employee and connection
            // lookups, which depend on PrestacionInfo.
            if (presOTDatosGenerales_M_TO == null)
                throw new ApplicationException($"No existe una prestación con código {codPrestacion}");

            var prestacionPrc = new PrestacionOTPrc(Motor);
            var empleados = new List<decimal>();
            empleados.Add(presOTDatosGenerales_M_TO.PrestacionInfo.CODEMPLEADO);
            var codEntidad = prestacionPrc.ObtenerUltimaEntidad(empleados);
            var cadenaConexion = prestacionPrc.ObtenerCadenaConexion(Motor, codEntidad);

            #endregion
            modelo.Prestacion = presOTDatosGenerales_M_TO.TipoPrestacionPadre.TIPOPRESTACION;
            modelo.CodTipoPrestacion = presOTDatosGenerales_M_TO.TipoPrestacion.CODTIPOPRESTACION;
            modelo.TipoPrestacion = presOTDatosGenerales_M_TO.TipoPrestacion.TIPOPRESTACION;
            modelo.CodTipoTramite = presOTDatosGenerales_M_TO.TipoTramite.CODTIPOTRAMITE;
            modelo.TipoTramite = presOTDatosGenerales_M_TO.TipoTramite.TIPOTRAMITE;

            
            // Empty name parts leave double spaces; Replace and Trim collapse them into a
            // single-spaced full name.
            modelo.Empleado = $"{presOTDatosGenerales_M_TO.PrestacionInfo.NOMBRE1} {presOTDatosGenerales_M_TO.PrestacionInfo.NOMBRE2} {presOTDatosGenerales_M_TO.PrestacionInfo.APELLIDO1} {presOTDatosGenerales_M_TO.PrestacionInfo.APELLIDO2}".Replace("  ", " ").Trim();

            modelo.PresOTActoLista = _preOTActoBD.SeleccionarPresOTActoLista(codPrestacion, cadenaConexion);

            return modelo;
        }

        public Stream DescargarDocumento(decimal codPresOTActo, out string nombre)
        {
            var presOTActo = this._preOTActoBD.SeleccionarPresOTActo(codPresOTActo);
            if (presOTActo == null)
                throw new ApplicationException($"No se encontró el acto con identificador {codPresOTActo}");

            var pensionDocumentoNasPrc = new PensionDocumentoNasPrc(Motor.Settings);

            var ruta = Path.Combine("OtrosTramites", presOTActo.CODPRESTACION.ToString("#0"), "Acto");
            // The caller gets the original upload name, while the file is read by its stored NAME.
            nombre = presOTActo.NOMBREARCHIVOORIGINAL;
            return pensionDocumentoNasPrc.DescargarDocumento(ruta, presOTActo.NOMBREARCHIVO);
        }
    }
}
