/*
 * Builds the pension act screen models, the recurso listing for one act, and downloads for act and
 * recurso documents. CargarPensionActoEL loads general data, resolves a connection string from the
 * employee's last entity, lists the acts with it, then sets per-act "S"/"N" display flags.
 * SeleccionarPensionActoDetListaXProceso returns the detail rows saved for a process, or else
 * picks an act by position. The download methods look up the stored row, build a relative folder
 * under "Pension", and read the file through PensionDocumentoNasPrc, returning the original file
 * name through the out parameter.
 */
using FendaNo.BD;
using FendaNo.BD.PE.TO;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso.PP.TO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FendaNo.Proceso.PE.TO
{
    public class PensionActoPrc : BasePrc
    {
        private readonly PensionActoBD_TO _pensionActoBD;
        private readonly PensionRespuestaBD_TO _pensionRespuestaBD;
        private readonly PrestacionPensionPrc _prestacionPensionPrc;

        public PensionActoPrc(Motor motor) : base(motor)
        {
            _pensionActoBD = new PensionActoBD_TO(motor);
            _pensionRespuestaBD = new PensionRespuestaBD_TO(motor);
            _prestacionPensionPrc = new PrestacionPensionPrc(motor);
        }

        /// <summary>
        /// Returns the detail rows saved for the process when there are any. Otherwise it pairs
        /// processes with acts by position: both lists are sorted ascending, and the act at the
        /// same index as the requested process is used. Example: processes 10, 20, 30 and requested
        /// 20 give index 1; acts 5, 7, 9 then give the details of act 7. Any miss ends in an empty
        /// list, never null.
        /// </summary>
        public List<PensionActoDetItem_M_TO> SeleccionarPensionActoDetListaXProceso(decimal codPrestacion, decimal codProcesoPrestacionPension, decimal codEstadoPrestacionPension, string cadenaConexion)
        {
            var pensionActoDetLista = this._pensionActoBD.SeleccionarPensionActoDetListaXProceso(codPrestacion, codProcesoPrestacionPension, cadenaConexion);
            if (pensionActoDetLista != null && pensionActoDetLista.Any())
            {
                return pensionActoDetLista;
            }
            else
            {
                var listaPresTranApr = this._pensionActoBD.SeleccionarProcesoPensionLista(codPrestacion, codEstadoPrestacionPension);
                // The empty string is the same value CargarPensionActoEL passes by default for
                // soloPasofinal.
                var listaPrestaTransApr = this._pensionActoBD.SeleccionarPensionActoLista(codPrestacion, "", cadenaConexion);

                if (listaPresTranApr != null && listaPresTranApr.Any() && listaPrestaTransApr != null && listaPrestaTransApr.Any())
                {
                    var indexPresTranApr = listaPresTranApr.OrderBy(x => x.CODPROCESOPRESTACIONPENSION).ToList().FindIndex(x => x.CODPROCESOPRESTACIONPENSION == codProcesoPrestacionPension);

                    var listaPrestaTransAprOrder = listaPrestaTransApr.OrderBy(x => x.CodPensionActo).ToList();

                    // FindIndex gives -1 when the requested process is not in the list. The upper
                    // bound covers the case where there are fewer acts than processes.
                    if (indexPresTranApr != -1 && indexPresTranApr < listaPrestaTransAprOrder.Count)
                    {
                        var CodPensionActo_Ult = listaPrestaTransAprOrder[indexPresTranApr].CodPensionActo;
                        return _pensionActoBD.SeleccionarPensionActoDetLista(CodPensionActo_Ult, cadenaConexion);
                    }
                }
            }

            return new List<PensionActoDetItem_M_TO>();
        }

        public PensionActoEL_M_TO CargarPensionActoEL(decimal codPrestacion, string soloPasofinal = "")
        {
            var modelo = new PensionActoEL_M_TO { CodPrestacion = codPrestacion };

            #region Validaciones
            // The prestacion info and the connection lookup run before the null check below, so an
            // unknown code still goes through them first.
            var pensionDatosGenerales_M_TO = _pensionRespuestaBD.SeleccionarPensionDatosGenerales(codPrestacion);
            var prestacionInfo = _prestacionPensionPrc.SeleccionarPrestacionInfo(codPrestacion);

            var empleados = new List<decimal>();
            empleados.Add(prestacionInfo.CODEMPLEADO);
            var codEntidad = this._prestacionPensionPrc.ObtenerUltimaEntidad(empleados);
            var cadenaConexion = this._prestacionPensionPrc.ObtenerCadenaConexion(Motor, codEntidad);
            if (pensionDatosGenerales_M_TO == null)
                throw new ApplicationException($"No existe una prestación con código {codPrestacion}");
            #endregion

            modelo.CodTipoPension = pensionDatosGenerales_M_TO.TipoPension.CODTIPOPENSION;
            modelo.TipoPension = pensionDatosGenerales_M_TO.TipoPension.TIPOPENSION;
            // Missing name parts become empty strings, which leave double spaces. Replace and Trim
            // tidy these, so NOMBRE1 "ANA", empty NOMBRE2, "PEREZ", "GOMEZ" gives "ANA PEREZ
            // GOMEZ".
            modelo.Empleado = $"{pensionDatosGenerales_M_TO.PrestacionInfo.NOMBRE1} {pensionDatosGenerales_M_TO.PrestacionInfo.NOMBRE2} {pensionDatosGenerales_M_TO.PrestacionInfo.APELLIDO1} {pensionDatosGenerales_M_TO.PrestacionInfo.APELLIDO2}".Replace("  ", " ").Trim();

            // decimal.Parse throws if the configured value is not numeric. The fallback "0" is
            // used when the key is absent.
            var pensionSancionadaEsapAa = decimal.Parse(Motor.LeerConfiguracion2("PREPEN_ESAPAA", "0"));
            var esPensionSancAa = pensionSancionadaEsapAa == pensionDatosGenerales_M_TO.PrestacionPension.CODESTADOPRESTACIONPENSION ? "S" : "N";

            modelo.PensionActoLista = _pensionActoBD.SeleccionarPensionActoLista(codPrestacion, soloPasofinal, cadenaConexion);

            // Once one act is found with a recurso, the check below stops calling ExisteRecurso,
            // but the loop still walks the whole list.
            var alMenosHayUnRecurso = "N";
            foreach (var pensionActoItem in modelo.PensionActoLista)
            {
                if (alMenosHayUnRecurso != "S")
                    alMenosHayUnRecurso = _pensionActoBD.ExisteRecurso(pensionActoItem.CodPensionActo) ? "S" : "N";
            }

            // Both flags are reset to "N" on every act, so when the prestacion state is not the
            // configured one, nothing is shown.
            foreach (var pensionActoItem in modelo.PensionActoLista)
            {
                pensionActoItem.MostrarAprobarActo = "N";
                pensionActoItem.MostrarRecurso = "N";

                if (esPensionSancAa == "N")
                    continue;

                var actoTieneRecurso = _pensionActoBD.ExisteRecurso(pensionActoItem.CodPensionActo) ? "S" : "N";

                // The approve option is decided per act: detail state "A", final step, and no
                // recurso on this act.
                if (pensionActoItem.EstadoAADet == "A" && pensionActoItem.EsPasoFinal == "S" && actoTieneRecurso == "N")
                    pensionActoItem.MostrarAprobarActo = "S";

                // Unlike the approve flag, this one depends on the whole list: it is "S" only when
                // no act in the list has any recurso.
                if (pensionActoItem.EstadoAADet == "A" && pensionActoItem.EsPasoFinal == "S" && alMenosHayUnRecurso != "S")
                    pensionActoItem.MostrarRecurso = "S";

            }
            return modelo;
        }

        public Stream DescargarDocumento(decimal codPensionActo, out string nombre)
        {
            var pensionActo = this._pensionActoBD.SeleccionarPensionActo(codPensionActo);
            if (pensionActo == null)
                throw new ApplicationException($"No se encontró el acto con identificador {codPensionActo}");

            var pensionDocumentoNasPrc = new PensionDocumentoNasPrc(Motor.Settings);

            // With the format "#0" the code is written with no decimals, so prestacion 1234 reads
            // from Pension/1234/Acto.
            var ruta = Path.Combine("Pension", pensionActo.CODPRESTACION.ToString("#0"), "Acto");
            nombre = pensionActo.NOMBREARCHIVOORIGINAL;
            return pensionDocumentoNasPrc.DescargarDocumento(ruta, pensionActo.NOMBREARCHIVO);
        }

        public PensionRecurso_M_TO CargarRecurso(decimal codPrestacion, decimal codPensionActo)
        {
            var modelo = new PensionRecurso_M_TO { CodPrestacion = codPrestacion, CodPensionActo = codPensionActo };

            #region Validaciones
            var pensionDatosGenerales_M_TO = _pensionRespuestaBD.SeleccionarPensionDatosGenerales(codPrestacion);
            if (pensionDatosGenerales_M_TO == null)
                throw new ApplicationException($"No existe una prestación con código {codPrestacion}");
            #endregion

            modelo.CodTipoPension = pensionDatosGenerales_M_TO.TipoPension.CODTIPOPENSION;
            modelo.TipoPension = pensionDatosGenerales_M_TO.TipoPension.TIPOPENSION;
            modelo.Empleado = $"{pensionDatosGenerales_M_TO.PrestacionInfo.NOMBRE1} {pensionDatosGenerales_M_TO.PrestacionInfo.NOMBRE2} {pensionDatosGenerales_M_TO.PrestacionInfo.APELLIDO1} {pensionDatosGenerales_M_TO.PrestacionInfo.APELLIDO2}".Replace("  ", " ").Trim();

            modelo.PensionRecursoLista = _pensionRespuestaBD.SeleccionarPensionRecursoLista(codPensionActo);

            return modelo;
        }

        /// <summary>
        /// The folder comes from the codPrestacion argument, not from the recurso row, and is the
        /// same "Acto" folder that act documents use.
        /// </summary>
        public Stream DescargarDocumentoRecurso(decimal codPrestacion, decimal codPensionRecurso, out string nombre)
        {
            var pensionRecurso = this._pensionRespuestaBD.SeleccionarPensionRecurso(codPensionRecurso);
            if (pensionRecurso == null)
                throw new ApplicationException($"No se encontró el recurso con identificador {codPensionRecurso}");

            var pensionDocumentoNasPrc = new PensionDocumentoNasPrc(Motor.Settings);

            var ruta = Path.Combine("Pension", codPrestacion.ToString("#0"), "Acto");
            nombre = pensionRecurso.NOMBREARCHIVOORIGINAL;
            return pensionDocumentoNasPrc.DescargarDocumento(ruta, pensionRecurso.NOMBREARCHIVO);
        }
    }
}
