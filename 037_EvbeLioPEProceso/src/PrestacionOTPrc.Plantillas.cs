/*
 * Queues PDF report requests for the cuotas partes and silencio administrativo templates of an OT
 * prestación, then moves the finished silencio file into the NAS repository; it also handles
 * manual reference factors and the beneficiary checks run before approval. Both Generar methods
 * read a report code from configuration, fill its parameters from the prestación and its
 * sustanciador, insert a petition in state "I" and store the new petition code on the prestación.
 * AdjuntarPlantillaAProceso reads the result back through CargarCuotasPartesReporteSilencioAdmin
 * and refuses to act until the state is "T" and a file is present. Every method shares the
 * _prestacionOTBD data layer and the Motor, which supplies configuration values and the user's
 * certificate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Reporte_MPE = FendaNo.Modelo.PE.TO.Reporte_MPE_TO;
using FactorManualRef_M = EvbeLio.PE.Modelo.FactorManualRef_M;
using PensionadoOTDatos = EvbeLio.PE.Modelo.PensionadoOTDatos;
using FactorManualRef_MPE = EvbeLio.PE.Modelo.FactorManualRef_MPE;
using HistoriaOTFondoPrivado_M = EvbeLio.PE.Modelo.HistoriaOTFondoPrivado_M;
using PrestacionOT_VPE = EvbeLio.PE.Modelo.PrestacionOT_VPE;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Clase de la solicitud.
    /// </summary>
    public partial class PrestacionOTPrc : BasePrc
    {
        /// <summary>Genera la plantilla de pre-pension</summary>
        /// <param name="codPrestacion">El código de la pensión.</param>
        public decimal GenerarPlantillaCuotasPartes(decimal codPrestacion)
        {
            // The configuration value defaults to "0" when absent, so zero means "not configured".
            // A non-numeric value makes Convert.ToDecimal throw a FormatException before the check
            // below.
            decimal codReportePrePension = Convert.ToDecimal(Motor.LeerConfiguracion2("PREPENOT_CUOPAR_REP", "0"));

            if (codReportePrePension == decimal.Zero)
                throw new ApplicationException("No ha configurado el reporte de cuotas partes. Configuración: PREPENOT_CUOPAR_REP");

            using (ReportePrc _reportePrc = new ReportePrc(Motor))
            using (PensionRespuestaBD _pensionRespuestaBD = new PensionRespuestaBD(Motor))
            {
                // The report row supplies the code, the name used in the petition text and the
                // PESO copied onto the petition.
                Reporte_MPE _reporte = _reportePrc.Seleccionar(codReportePrePension);

                if (_reporte == null)
                    throw new ApplicationException(string.Format("No existe el reporte con código {0}", codReportePrePension));

                // 2: sustanciador
                var pensionAsignacionDet = _prestacionOTBD.SeleccionarOTAsignacionDet(codPrestacion, 2m);

                // The sustanciador's USUARIO fills parameters 3 to 5. The null check runs before
                // the query below is enumerated, because the projection dereferences this row.
                if (pensionAsignacionDet == null)
                    throw new ApplicationException("No fue posible cargar al usuario sustanciador");

                // These parameter definitions decide which values go into the petition; codes not
                // handled below get an empty string.
                List<ParametroReporte_M> _parametros = _reportePrc.SeleccionarParametroConTipo(_reporte.CODREPORTE);

                // This is a deferred query, so the mapping runs again each time it is enumerated
                // (once for the XML and once for the value list). Codes map as 1 → codPrestacion,
                // 2 → "0", 3, 4 and 5 → sustanciador user, any other → "". For prestación 45 with
                // user U1 and parameters 1, 2 and 3, the values are "45", "0" and "U1".
                var _list = from a in _parametros
                    select new
                    {
                        CodParametro = a.Parametro.CODPARAMETRO,
                        TipoDato = a.ParametroTipo.TIPODATO,

                        Valor = a.Parametro.CODPARAMETRO == 1 ? codPrestacion.ToString()
                            : a.Parametro.CODPARAMETRO == 2 ? "0"
                            : a.Parametro.CODPARAMETRO == 3 ? pensionAsignacionDet.USUARIO
                            : a.Parametro.CODPARAMETRO == 4 ? pensionAsignacionDet.USUARIO
                            : a.Parametro.CODPARAMETRO == 5 ? pensionAsignacionDet.USUARIO
                            : string.Empty
                    };

                // The request XML lists the parameters ordered by code, each with its value and
                // data type. The format is fixed to PDF.
                XDocument _xmlParams = new XDocument(
                    new XDeclaration("1.0", "utf-16", null),
                    new XElement("PeticionReporte",
                        new XElement("CodReporte", _reporte.CODREPORTE),
                        new XElement("Formato", "PDF"),
                        new XElement("Params",
                            from o in _list
                            orderby o.CodParametro
                            select new XElement("Param",
                                new XElement("Cod", o.CodParametro),
                                new XElement("Valor", o.Valor),
                                new XElement("TipoDato", o.TipoDato))
                        )
                    ));

                StringWriter _strWriter = new StringWriter();
                // A StringWriter reports UTF-16 as its encoding, which is why the declaration
                // built above says utf-16.
                XmlTextWriter _xmlWriter = new XmlTextWriter(_strWriter);
                _xmlParams.WriteTo(_xmlWriter);

                // Every "utf-16" in the text becomes "ISO-8859-1" and every double quote becomes a
                // single quote. The stored declaration therefore reads <?xml version='1.0'
                // encoding='ISO-8859-1'?>, and the same replacement also applies to any parameter
                // value containing those characters.
                string _parametrosXML = _strWriter.ToString().Replace("utf-16", "ISO-8859-1").Replace("\"", "'");
                // The values follow the same parameter-code order as the XML, so the petition text
                // and PARAMXML list the same values in the same order.
                var _parametrosVal = (from a in _list orderby a.CodParametro select a.Valor).ToArray().AsEnumerable();

                string _paramValConcat = string.Join(",", _parametrosVal.ToArray());
                // With report name R and values 45, 0 and U1, the petition text is "R (45,0,U1)".
                string _peticion = _reporte.REPORTE + " (" + _paramValConcat + ")";

                // The petition starts in state "I" with type "JR". User, entity and IP come from
                // the current certificate, and the report code and weight come from the report
                // row.
                Peticion_MPE _peticionMPE = new Peticion_MPE
                {
                    PETICION = _peticion,
                    USUARIO = Motor.Certificado.Usuario,
                    PETICIONTIPO = "JR",
                    PARAMXML = _parametrosXML,
                    ESTADO = "I",//iniciado
                    ESTADODESCRIPCION = "Iniciado",
                    PROPIETARIO = "ND",
                    CODCONEXION = Motor.Certificado.Entidad,
                    PESO = _reporte.PESO,
                    CODREPORTE = _reporte.CODREPORTE,
                    USUARIOIP = Motor.Certificado.UsuarioIP
                };

                // The insert must come first because it returns the petition code that is written
                // onto the prestación and returned to the caller.
                decimal codPeticion = _pensionRespuestaBD.InsertarPeticion(_peticionMPE);

                // The petition code is stored on the prestación's cuotas partes fields, so the
                // generated report can later be found from the prestación.
                _prestacionOTBD.ActualizarCodPeticionCuotasPartes(codPrestacion, codPeticion);

                return codPeticion;
            }
        }

        /// <summary>Genera la plantilla de pre-pension</summary>
        /// <param name="codPrestacion">El código de la pensión.</param>
        public decimal GenerarPlantillaSilencioAdmin(decimal codPrestacion)
        {
            // Same flow as GenerarPlantillaCuotasPartes, but the report code comes from
            // PREPENOT_REP_SILADM and the petition code goes to the silencio administrativo
            // record.
            decimal codReportePrePension = Convert.ToDecimal(Motor.LeerConfiguracion2("PREPENOT_REP_SILADM", "0"));

            if (codReportePrePension == decimal.Zero)
                throw new ApplicationException("No ha configurado el reporte de silencio administrativo. Configuración: PREPENOT_REP_SILADM");

            using (ReportePrc _reportePrc = new ReportePrc(Motor))
            using (PensionRespuestaBD _pensionRespuestaBD = new PensionRespuestaBD(Motor))
            {
                // A configured code that matches no report stops here, before any petition is
                // inserted.
                Reporte_MPE _reporte = _reportePrc.Seleccionar(codReportePrePension);

                if (_reporte == null)
                    throw new ApplicationException(string.Format("No existe el reporte con código {0}", codReportePrePension));

                // 2: sustanciador
                var pensionAsignacionDet = _prestacionOTBD.SeleccionarOTAsignacionDet(codPrestacion, 2m);

                // Role 2 (sustanciador) is required because its USUARIO fills parameters 3 to 5
                // below.
                if (pensionAsignacionDet == null)
                    throw new ApplicationException("No fue posible cargar al usuario sustanciador");

                List<ParametroReporte_M> _parametros = _reportePrc.SeleccionarParametroConTipo(_reporte.CODREPORTE);

                // The mapping is identical to the cuotas partes one: 1 → codPrestacion, 2 → "0", 3
                // to 5 → sustanciador user, others → empty string.
                var _list = from a in _parametros
                    select new
                    {
                        CodParametro = a.Parametro.CODPARAMETRO,
                        TipoDato = a.ParametroTipo.TIPODATO,

                        Valor = a.Parametro.CODPARAMETRO == 1 ? codPrestacion.ToString()
                            : a.Parametro.CODPARAMETRO == 2 ? "0"
                            : a.Parametro.CODPARAMETRO == 3 ? pensionAsignacionDet.USUARIO
                            : a.Parametro.CODPARAMETRO == 4 ? pensionAsignacionDet.USUARIO
                            : a.Parametro.CODPARAMETRO == 5 ? pensionAsignacionDet.USUARIO
                            : string.Empty
                    };

                XDocument _xmlParams = new XDocument(
                    new XDeclaration("1.0", "utf-16", null),
                    new XElement("PeticionReporte",
                        new XElement("CodReporte", _reporte.CODREPORTE),
                        new XElement("Formato", "PDF"),
                        new XElement("Params",
                            from o in _list
                            orderby o.CodParametro
                            select new XElement("Param",
                                new XElement("Cod", o.CodParametro),
                                new XElement("Valor", o.Valor),
                                new XElement("TipoDato", o.TipoDato))
                        )
                    ));

                StringWriter _strWriter = new StringWriter();
                XmlTextWriter _xmlWriter = new XmlTextWriter(_strWriter);
                _xmlParams.WriteTo(_xmlWriter);

                // The encoding name is swapped and double quotes become single quotes, exactly as
                // for the cuotas partes request.
                string _parametrosXML = _strWriter.ToString().Replace("utf-16", "ISO-8859-1").Replace("\"", "'");
                var _parametrosVal = (from a in _list orderby a.CodParametro select a.Valor).ToArray().AsEnumerable();

                string _paramValConcat = string.Join(",", _parametrosVal.ToArray());
                // For example, report R with values 45, 0 and U1 gives the petition text "R
                // (45,0,U1)".
                string _peticion = _reporte.REPORTE + " (" + _paramValConcat + ")";

                Peticion_MPE _peticionMPE = new Peticion_MPE
                {
                    PETICION = _peticion,
                    USUARIO = Motor.Certificado.Usuario,
                    PETICIONTIPO = "JR",
                    PARAMXML = _parametrosXML,
                    ESTADO = "I",//iniciado
                    ESTADODESCRIPCION = "Iniciado",
                    PROPIETARIO = "ND",
                    CODCONEXION = Motor.Certificado.Entidad,
                    PESO = _reporte.PESO,
                    CODREPORTE = _reporte.CODREPORTE,
                    USUARIOIP = Motor.Certificado.UsuarioIP
                };

                // The petition code returned by the insert is both stored below and returned.
                decimal codPeticion = _pensionRespuestaBD.InsertarPeticion(_peticionMPE);

                // This overload records the petition code against the silencio administrativo data
                // of the prestación.
                _prestacionOTBD.ActualizarPensionSilencioAdmin(codPrestacion, codPeticion);

                return codPeticion;
            }
        }

        /// <summary>Descarga la plantilla de pre-pension referenciada en la preprension</summary>
        /// <param name="codPrestacion">Código de la pension</param>
        public void AdjuntarPlantillaAProceso(decimal codPrestacion)
        {
            // The returned object is never null, but its fields stay at their defaults when there
            // is no silencio data for the prestación.
            CuotasPartesReporte cuotasPartes = CargarCuotasPartesReporteSilencioAdmin(codPrestacion);

            // All three conditions must hold: an object, a non-blank Archivo (base64 content) and
            // state "T". Otherwise nothing is written.
            if (!(cuotasPartes != null && !string.IsNullOrWhiteSpace(cuotasPartes.Archivo) && cuotasPartes.Estado == "T"))
                throw new ApplicationException("No puede adjuntar la plantilla de silencio administrativo al proceso hasta que finalice satisfactoriamente su generación");

            // Guardar documento en repositorio
            try
            {
                // Any failure inside this block, including repository errors, is rethrown as an
                // ApplicationException carrying only the original message.
                using (ReportePrc _reportePrc = new ReportePrc(Motor))
                {
                    string[] arrayDoc = cuotasPartes.Reporte.Split('.');
                    // The extension is the text after the last '.' of Reporte. "plantilla.pdf"
                    // gives "pdf", and a name with no dot is used whole.
                    string extension = arrayDoc[arrayDoc.Length - 1];
                    //Nombre archivo
                    string nombreArchivo = string.Format("SILADMOT-{0:#0}.{1}", codPrestacion, extension);
                    //Archivo
                    MemoryStream msArchivo = new MemoryStream(cuotasPartes.ArchivoByte);
                    //Guardar documento
                    EVROLIN.HG.Proceso.RepositorioNASPrc _repositorioNasPrc = new RepositorioNASPrc();
                    // The file name follows the pattern SILADMOT-{code}.{ext}; codPrestacion 45
                    // gives "SILADMOT-45.pdf" in folder PensionOT/45/SilencioAdminOT (with the
                    // platform separator).
                    string rutaArchivo = Path.Combine("PensionOT", codPrestacion.ToString("#0"), "SilencioAdminOT");
                    // The upload happens first, so the file name and path are recorded only after
                    // CargarDocumento returns without throwing.
                    _repositorioNasPrc.CargarDocumento(rutaArchivo, msArchivo, nombreArchivo);
                    // Actualizar historia de pension
                    _prestacionOTBD.ActualizarPensionSilencioAdmin(codPrestacion, nombreArchivo, rutaArchivo);
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error guardando el documento en el repositorio: " + ex.Message);
            }
        }

        /// <summary>
        /// Carga el reporte de cuotas partes asociado a la prestacion seleccionada
        /// </summary>
        /// <param name="codPrestacion">El codigo de la prestacion seleccionada</param>
        /// <returns>El reporte con la informacion de la peticion y el reporte en un byte[]</returns>
        public CuotasPartesReporte CargarCuotasPartesReporteSilencioAdmin(decimal codPrestacion)
        {
            // A fresh object is always returned, so callers must inspect Estado and Archivo rather
            // than test for null.
            CuotasPartesReporte reporte = new CuotasPartesReporte();

            using (EvbeLio.PE.BD.ReporteBD _reporteBD = new EvbeLio.PE.BD.ReporteBD(Motor))
            {
                var silencio = _prestacionOTBD.SeleccionarPensionSilencioAdmin(codPrestacion);
                if (silencio != null)
                {
                    // A file already stored in the repository takes priority over the petition.
                    // Both name and path must be non-blank for this branch.
                    if (!(string.IsNullOrWhiteSpace(silencio.NOMBREARCHIVO)) && !(string.IsNullOrWhiteSpace(silencio.RUTAARCHIVO)))
                    {
                        EVROLIN.HG.Proceso.RepositorioNASPrc _repositorioBdPrc = new RepositorioNASPrc();
                        //Sacar archivo en byte[]
                        byte[] byteReporteFisico = _repositorioBdPrc.DescargarDocumentoByteArray(silencio.RUTAARCHIVO, silencio.NOMBREARCHIVO);
                        // Archivo receives the base64 form of the downloaded bytes, and
                        // ArchivoByte keeps the raw bytes.
                        string reporteJasper = _repositorioBdPrc.DescargarDocumentoBase64(byteReporteFisico, silencio.NOMBREARCHIVO);

                        // The configuration is read only on this branch. An unconfigured code
                        // throws even though the file itself was found.
                        decimal codReportePrePension = Convert.ToDecimal(Motor.LeerConfiguracion2("PREPENOT_REP_SILADM", "0"));

                        if (codReportePrePension == 0)
                            throw new ApplicationException("No ha configurado el reporte de silencio administrativo. Configuración: PREPENOT_REP_SILADM");

                        var _reporte = _reporteBD.Seleccionar(codReportePrePension);

                        // If the configured report row is missing, the code falls back to 0 and
                        // the name to a fixed label.
                        reporte.CodReporte = _reporte?.CODREPORTE ?? 0;
                        reporte.Reporte = _reporte?.REPORTE ?? "Reporte Silencio Administrativo";
                        // The state is forced to "T" because a stored file means generation
                        // already finished.
                        reporte.Estado = "T";
                        reporte.Archivo = reporteJasper;
                        reporte.ArchivoByte = byteReporteFisico;
                    }
                    else if (silencio.CODPETICION.HasValue)
                    {
                        // On the petition branch, CodReporte receives the petition code, and
                        // Estado and the file reflect whatever state the petition is in now.
                        PeticionArchivo_M peticion = _reporteBD.SeleccionarPeticionArchivo(silencio.CODPETICION.Value);
                        reporte.CodReporte = peticion.CODPETICION;
                        reporte.Reporte = peticion.NOMBREARCHIVOCORTO;
                        reporte.Estado = peticion.ESTADO;
                        reporte.Archivo = peticion.ARCHIVO;
                        reporte.ArchivoByte = peticion.ARCHIVOBYTE;
                    }
                }
            }
            return reporte;
        }

        /// <summary>Obtiene la lista de los pensionados</summary>
        /// <param name="numDocumento">Número de documento del pensionado</param>
        /// <param name="codTipoDocumento">Código del tipo de documento</param>
        /// <param name="codTipoPrestacion">Código de la prestación</param>
        /// <returns>La pensión</returns>
        public List<PensionadoOTDatos> ObtenerListaPensionReconocida(string numDocumento, decimal codTipoDocumento, decimal codTipoPrestacion)
        {
            using (PrestacionPrc _prestacionPrc = new PrestacionPrc(Motor))
            {
                var accion = new AccionEsquemaPensionados_M { NumeroDocumento = numDocumento, CodTipoDocumento = codTipoDocumento, CodTipoPrestacion = codTipoPrestacion };
                // 7: consultar lista de pensiones reconocidas OT
                AccionEsquemaPensionadosResult resultado = _prestacionPrc.AccionEsquemaPensionadosApi(7, accion);
                // The result list is whatever the action-7 call returns, unfiltered.
                return resultado.ListaPensionadoOTDatos;
            }
        }

        /// <summary>
        /// Writes the salary on one fondo privado history row. ValidarAprobacion later rejects PEN
        /// prestaciones whose fondos lack a salary.
        /// </summary>
        public void ActualizarHistoriaFondoPrivado(decimal codFondoPrivado, decimal salario)
        {
            _prestacionOTBD.ActualizarHistoriaFondoPrivado(codFondoPrivado, salario);
        }

        /// <summary>Inserta el documento asociado a la cuota parte en el NAS y actualiza la prestacionOT</summary>
        /// <param name="codPrestacion">El código de la prestacion</param>
        private void InsertarDocumentoCoutaParte(decimal codPrestacion)
        {
            // The three values are assigned only on the branch that actually stores the file.
            string reporteJasper, rutaArchivo, nombreArchivo;

            try
            {
                PrestacionOTPen_MPE prestacion = SeleccionarPrestacionPen(codPrestacion);

                // Without a cuotas partes petition code there is nothing to fetch, so processing
                // stops.
                if (!prestacion.CODPETICIONCP.HasValue)
                    throw new ApplicationException("El reporte de cuotas partes no se ha generado");

                // When a file name is already recorded the method does nothing, so calling it
                // again does not upload the file a second time.
                if (string.IsNullOrWhiteSpace(prestacion.CPNOMBREARCHIVO))
                {
                    using (ReportePrc _reportePrc = new ReportePrc(Motor))
                    {
                        PeticionArchivo_M _peticion = _reportePrc.SeleccionarPeticionArchivo(prestacion.CODPETICIONCP.Value);

                        // The petition must exist and be in state "T" before its bytes are read.
                        if (_peticion == null || _peticion.ESTADO != "T")
                            throw new ApplicationException("El reporte de cuotas partes no ha terminado satisfactoriamente su ejecución");

                        reporteJasper = _peticion.NOMBREARCHIVOCORTO;

                        //Archivo con la plantilla
                        MemoryStream msArchivo = new MemoryStream(_peticion.ARCHIVOBYTE);

                        #region Guardar el documento en el repositorio

                        //Nombre archivo
                        nombreArchivo = ObtenerNuevoNombreArchivo(reporteJasper, prestacion.CODPRESTACION, "Reporte");

                        //Guardar documento
                        PensionDocumentoNasPrc _documentoNasPrc = new PensionDocumentoNasPrc();
                        // Files go under PensionOTCuotaParte/{code}/Reporte; codPrestacion 45
                        // gives PensionOTCuotaParte/45/Reporte.
                        rutaArchivo = Path.Combine("PensionOTCuotaParte", codPrestacion.ToString("#0"), "Reporte");
                        _documentoNasPrc.CargarDocumento(rutaArchivo, msArchivo, nombreArchivo);

                        #endregion

                        // Actualizar historia de pensión
                        _prestacionOTBD.ActualizarReporteCoutaParte(prestacion.CODPRESTACION, reporteJasper, nombreArchivo, rutaArchivo);
                    }
                }
            }
            catch (Exception ex)
            {
                // The validation errors thrown above also arrive here and gain the "Error
                // guardando el documento" prefix.
                throw new ApplicationException("Error guardando el documento en el repositorio: " + ex.Message);
            }
        }

        /// <summary>Actualiza la fecha de prescripción de la prestacion</summary>
        /// <param name="codPrestacion"></param>
        /// <param name="fechaPrescripcion"></param>
        public void ActualizarFechaPrescripcion(decimal codPrestacion, DateTime? fechaPrescripcion)
        {
            // A null date is passed through unchanged to the data layer.
            _prestacionOTBD.ActualizarFechaPrescripcion(codPrestacion, fechaPrescripcion);
        }

        public List<FactorManualRef_M> CargarFactorManualRef(decimal codPrestacion)
        {
            // Returns the manual factors recorded for the prestación as the data layer gives them.
            return _prestacionOTBD.SeleccionarFactorManualRefLista(codPrestacion);
        }

        public void GuardarFactorManualRef(decimal codPrestacion, string codFactorDescripcion, string valor)
        {
            // Only the text before the first space or '(' is the factor code, so "F12 (Salario)"
            // gives "F12". A null description gives a null code.
            string codFactor = codFactorDescripcion?.Split(' ', '(')[0];
            FactorManualRef_MPE factor = _prestacionOTBD.SeleccionarFactorManualRef(codPrestacion, codFactor);

            // A factor can be recorded only once per prestación.
            if (factor != null)
                throw new ApplicationException("Este factor ya se agrego");

            using (LiquidacionPrestacionProcesoBD _liquidacionPrestacionProcesoBD = new LiquidacionPrestacionProcesoBD(Motor))
            {
                // The code must exist as a liquidation factor; the data layer object is disposed
                // right after the check.
                if (!_liquidacionPrestacionProcesoBD.ExisteFactor(codFactor))
                    throw new ApplicationException("El factor " + codFactor + " no existe");
            }

            // VALOR goes through ObtenerValor, which accepts either '.' or ',' as the decimal
            // mark.
            factor = new FactorManualRef_MPE()
            {
                CODPRESTACION = codPrestacion,
                CODFACTOR = codFactor,
                VALOR = ObtenerValor(valor)
            };

            _prestacionOTBD.InsertarFactorManualRef(factor);
        }

        private decimal ObtenerValor(string valor)
        {
            try
            {
                // This first parse rejects text that is not a number in the current culture. A
                // null value passes here but fails on Replace below, and both failures end in the
                // catch.
                Convert.ToDecimal(valor);

                // Each variant reads the separator one way. Convert.ToDecimal treats the culture's
                // group separator as ignorable, so for "1.5" one variant parses as 1.5 and the
                // other as 15.
                decimal valorConComa = Convert.ToDecimal(valor.Replace(".", ","));
                decimal valorConPunto = Convert.ToDecimal(valor.Replace(",", "."));

                // The smaller result is kept, so a positive input like "1.5" or "1,5" becomes 1.5
                // in either culture.
                return valorConComa < valorConPunto ? valorConComa : valorConPunto;
            }
            catch
            {
                // Every parse failure is reported with the same message, and the original
                // exception is discarded.
                throw new ApplicationException("El valor debe ser un número válido");
            }
        }

        public void EliminarFactorManualRef(decimal codPrestacion, string codFactor)
        {
            // Deletes the factor by prestación and exact factor code, with no prior lookup.
            _prestacionOTBD.EliminarFactorManualRef(codPrestacion, codFactor);
        }

        /// <summary>
        /// Consulta el usuario GalbeDex
        /// </summary>
        /// <param name="usuario">El usuario a seleccionar</param>
        /// <returns>Los datos del usuario</returns>
        public Usuario_MFM UsuariosGalbedex(string usuario)
        {
            // The AuxiliosPrc is disposed after the lookup returns.
            using (AuxiliosPrc _auxiliosPrc = new AuxiliosPrc(Motor))
            {
                Usuario_MFM usuarios = _auxiliosPrc.UsuariosGalbedex(usuario);
                return usuarios;
            }
        }

        /// <summary>
        /// Consulta el usuario SED
        /// </summary>
        /// <param name="usuario">El usuario a seleccionar</param>
        /// <returns>Los datos del usuario</returns>
        public Usuario_MH UsuariosSED(string usuario)
        {
            // Same pattern as UsuariosGalbedex, delegating to the SED lookup.
            using (AuxiliosPrc _auxiliosPrc = new AuxiliosPrc(Motor))
            {
                Usuario_MH usuario_MH = _auxiliosPrc.UsuariosSED(usuario);
                return usuario_MH;
            }
        }

        public void ValidarAprobacion(decimal codPrestacion)
        {
            bool estaAsociado;

            PrestacionOT_VPE solicitud = SeleccionarPrestacionOT(codPrestacion);
            // Keys are built from the type and trámite codes, for example type 3 and trámite 1
            // give "OT_VBP_3_1". The default "N" leaves the check off unless the key is set to
            // "S".
            string vbp = Motor.LeerConfiguracion2($"OT_VBP_{solicitud.CODTIPOPRESTACION}_{solicitud.CODTIPOTRAMITE}", "N");
            if (vbp == "S")
            {
                estaAsociado = ValidarBeneficiariosMayorACero(codPrestacion);
                if (!estaAsociado)
                    throw new ApplicationException("Debe asociar un porcentaje a cada beneficiario.");
            }

            // The second configuration key enables the rule that the percentages must sum to 100.
            string vbsp = Motor.LeerConfiguracion2($"OT_VBSP_{solicitud.CODTIPOPRESTACION}_{solicitud.CODTIPOTRAMITE}", "N");
            if (vbsp == "S")
            {
                estaAsociado = ValidarBeneficiariosPorcentajeTotal(codPrestacion);
                if (!estaAsociado)
                    throw new ApplicationException("La suma del porcentaje de todos los beneficiarios asociados debe ser igual a 100%.");
            }

            string codigoTipoPrestacion = SelectTipoPresXCodTipoPrestacion(solicitud.CODTIPOPRESTACION);
            // The salary check applies only when the type code resolves to "PEN".
            if (codigoTipoPrestacion == "PEN")
            {
                List<HistoriaOTFondoPrivado_M> fondos = CargarHistoriaFondosPrivados(codPrestacion);

                // Both a null list and an empty list pass. Any fondo with no Salario blocks
                // approval.
                if (fondos != null && fondos.Any(x => !x.Salario.HasValue))
                    throw new ApplicationException("Todos los fondos privados y públicos deben tener asociado un salario");
            }
        }

        /// <summary>
        /// Verifica si todos los beneficiarios para opciones a pensión
        /// tienen un procentaje de pago asociado mayor a cero
        /// </summary>
        /// <param name="codPrestacion">El código de la prestación</param>
        /// <returns>true: en caso que tenga todos los beneficiarios asociados</returns>
        public bool ValidarBeneficiariosMayorACero(decimal codPrestacion)
        {
            // Cargar los beneficiarios asociados a la opción de pensión
            var lista = SeleccionarListaBeneficiario(codPrestacion, true);

            // An empty list counts as failure, so a prestación with no entitled beneficiaries
            // cannot pass.
            if (lista == null || !lista.Any())
                return false;

            // A missing PORCENTAJEPAGO counts as 0, so one beneficiary without a percentage fails
            // the check.
            return !lista.Any(x => x.PORCENTAJEPAGO.GetValueOrDefault() == 0);
        }

        /// <summary>
        /// Valida que la sumatoria del procentaje de pago
        /// de todos los beneficiarios sea igual a 100
        /// </summary>
        /// <param name="codPrestacion">El código de la prestación</param>
        /// <returns>true: en caso que la sumatoria sea igual a 100</returns>
        public bool ValidarBeneficiariosPorcentajeTotal(decimal codPrestacion)
        {
            // Cargar los beneficiarios asociados a la opción de pensión
            var lista = SeleccionarListaBeneficiario(codPrestacion, true);

            // As in ValidarBeneficiariosMayorACero, only beneficiaries with a right are counted,
            // and an empty list fails.
            if (lista == null || !lista.Any())
                return false;

            // The sum must be exactly 100, with missing values taken as 0. Percentages of 50 and
            // 50 pass, while three of 33.33 (99.99) fail.
            return lista.Sum(x => x.PORCENTAJEPAGO.GetValueOrDefault()) == 100;
        }

        public void ActualizarNoTieneDerecho(decimal codBeneficiario, string noTieneDerecho)
        {
            // Stores the flag as given. SeleccionarListaBeneficiario with filtering excludes
            // beneficiaries whose flag is "S".
            _prestacionOTBD.ActualizarNoTieneDerecho(codBeneficiario, noTieneDerecho);
        }

        public List<PrestacionOTBeneficiario_M> BeneficiarioListaValidarInconsistencias(decimal codPrestacion, List<PrestacionOTBeneficiario_M> lista)
        {
            // A null or empty list is returned as is, and no validation runs.
            if (lista == null || !lista.Any())
                return lista;

            Dictionary<decimal, string> inconsistencias = ValidacionesEntidad(codPrestacion);

            // Stored inconsistencies are written or cleared only when at least one beneficiary has
            // one. With none found, nothing is written and earlier stored values stay.
            if (inconsistencias != null && inconsistencias.Any())
            {
                foreach (var item in lista)
                {
                    // Each beneficiary with an inconsistency is flagged in the returned list and
                    // gets its message persisted. The others have their stored message cleared to
                    // null.
                    if (inconsistencias.ContainsKey(item.PrestacionOTBeneficiario.CODPRESTACIONOTBENEFICIARIO))
                    {
                        item.TieneInconsistencia = true;
                        item.Inconsistencia = inconsistencias[item.PrestacionOTBeneficiario.CODPRESTACIONOTBENEFICIARIO];
                        _prestacionOTBD.ActualizarUltimaInconsistencia(item.PrestacionOTBeneficiario.CODPRESTACIONOTBENEFICIARIO, inconsistencias[item.PrestacionOTBeneficiario.CODPRESTACIONOTBENEFICIARIO]);
                    }
                    else
                        _prestacionOTBD.ActualizarUltimaInconsistencia(item.PrestacionOTBeneficiario.CODPRESTACIONOTBENEFICIARIO, null);
                }
            }

            return lista;
        }

        /// <summary>Valida las reglas opcionales de cada beneficiario de la prestación</summary>
        /// <param name="codPrestacion">Codigo de la prestación</param>
        /// <returns>Las inconsistencias</returns>
        private Dictionary<decimal, string> ValidacionesEntidad(decimal codPrestacion)
        {
            // The dictionary maps each beneficiary code to the message of the first rule it broke.
            Dictionary<decimal, string> beneficiarioConInconsistencia = new Dictionary<decimal, string>();

            List<PrestacionOTBeneficiario> beneficiarios = SeleccionarListaBeneficiario(codPrestacion);
            // The list is put in parentesco order before the rules run, so beneficiaries are
            // checked in that order.
            beneficiarios = ObtenerListaBeneficiarioOrdenadaPorParentesco(beneficiarios);

            // The control questions are loaded once and reused for every beneficiary.
            List<PensionBeneficiarioControl_MPE> preguntas = new SolicitudPrestacionPensionPrc(Motor).SeleccionarPensionBeneficiarioControlLista();

            foreach (var item in beneficiarios ?? new List<PrestacionOTBeneficiario>())
            {
                try
                {
                    // Each beneficiary is checked against all the others, excluding itself by
                    // code.
                    var restantes = beneficiarios.Where(x => x.CODPRESTACIONOTBENEFICIARIO != item.CODPRESTACIONOTBENEFICIARIO).ToList();

                    // A broken rule shows up as an exception. Its message becomes the
                    // inconsistency, and checking continues with the next beneficiary.
                    BeneficiarioReglasOpcionales(item, preguntas, restantes);
                }
                catch (Exception ex)
                {
                    beneficiarioConInconsistencia.Add(item.CODPRESTACIONOTBENEFICIARIO, ex.Message);
                }
            }

            return beneficiarioConInconsistencia;
        }

        public List<PrestacionOTBeneficiario> SeleccionarListaBeneficiario(decimal codPrestacion, bool filtrarTieneDerecho = false)
        {
            var lista = _prestacionOTBD.SeleccionarListaBeneficiario(codPrestacion);

            // With filtering on, only rows whose NOTIENEDERECHO is exactly "S" are dropped; null
            // or other values stay.
            if (filtrarTieneDerecho && lista != null && lista.Any())
                lista = lista.Where(x => x.NOTIENEDERECHO != "S").ToList();

            return lista;
        }
    }
}
