/*
 * Part of the OT prestación process that loads court-ruling data, decides which prestaciones
 * appear in the gestión and control listings, and copies data from an earlier prestación into an
 * OT prestación. Settings come from ConfiguracionOtrosTramites, which reads PREOTCONF alias
 * entries and falls back to a supplied default. ObtenerListaDecimal turns those settings into
 * state-code lists, which CargarFiltro passes to the data layer. ObtenerRadicados builds the
 * radicado record from the earlier prestación, saves its references, and copies beneficiaries
 * through ModificarBeneficiariosOT in insert mode. For pensions it also copies private funds and
 * fills the status and efectividad values.
 */
#pragma warning disable SYSLIB0014
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FendaNo.BD.PE.TO;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.BD;

using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using FendaNo.Modelo.HG;



using FendaNo.Proceso.HG.TO;

namespace FendaNo.Proceso.PE.TO
{
    /// <summary>
    /// Proceso de PrestacionOT
    /// </summary> 
    public partial class PrestacionOTPrc : BasePrc
    {
        /// <summary>
        /// Seleccionar los datos del fallo de la PrestacionOT
        /// </summary>
        public FalloOT_TO SeleccionarFalloOT(decimal codPrestacion)
        {
            // When no ruling row exists, an empty FalloOT_TO is returned instead of null, so
            // callers can read its properties without a null check.
            var data = _prestacionOTBD.SeleccionarFalloOT(codPrestacion);
            // Missing cumplimiento and mandamiento dates become DateTime.MinValue rather than
            // null. AplicaValorCostas is true only for the exact value "S", so "s", "N" or null
            // all give false.
            return data == null ? new FalloOT_TO() : new FalloOT_TO
            {
                Juzgado = data.JUZGADO,
                CodTipoFallo = data.CODTIPOFALLO,
                NumProceso = data.NUMPROCESO,
                FechaEjecutoria = data.FECHAEJECUTORIA,
                CodTipoDocumentoDemte = data.CODTIPODOCUMENTODEMTE,
                Nombre1Demte = data.NOMBRE1DEMTE,
                Nombre2Demte = data.NOMBRE2DEMTE,
                Apellido1Demte = data.APELLIDO1DEMTE,
                Apellido2Demte = data.APELLIDO2DEMTE,
                NumdocumentoDemte = data.NUMDOCUMENTODEMTE,
                FechaCumplimiento = data.FECHACUMPLIMIENTO ?? DateTime.MinValue,
                FechaMandamiento = data.FECHAMANDAMIENTO ?? DateTime.MinValue,
                CodInstancia = data.CODINSTANCIA,
                FechaInstancia = data.FECHAINSTANCIA,
                AplicaValorCostas = data.APLICAVALORCOSTAS == "S"
            };
        }



        /// <summary>
        /// Returns true when the HABORDGES check is off. When it is on, the prestación is valid
        /// only if it is the first row of the gestión listing for the entity.
        /// </summary>
        private bool EsOrdenValido(decimal codPrestacion, decimal codEntdad, string cadenaConexion)
        {
            // A missing or blank HABORDGES setting falls back to "S", so the check stays active
            // unless the setting holds some other value.
            var habilitadoGestion = ConfiguracionOtrosTramites(Motor, "HABORDGES", "S") == "S";
            if (habilitadoGestion)
            {
                // TipoConsulta "G" makes CargarFiltro use the gestión state list read from ESTGES.
                var filtro = new PrestacionOTFiltroViewModel_TO()
                {
                    TipoConsulta = "G",

                };
                // CargarFiltro also runs the ValidarOTDoc permission check before it fills
                // FiltroLista on this filter object.
                CargarFiltro(filtro, codEntdad, cadenaConexion);

                // Only the first row is compared, so the order the data layer returns matters: a
                // matching prestación further down the list is still rejected.
                var prestacion = filtro.FiltroLista?.FirstOrDefault();

                // A null or empty listing also rejects the prestación.
                if (prestacion is null || prestacion.CodPrestacion != codPrestacion)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the setting through the class's Motor and uses the stored value only when it is
        /// not blank. For example, an entry holding only spaces returns valorDefecto.
        /// </summary>
        public string ConfiguracionOtrosTramites(BD.Motor motor, string configuracion, string valorDefecto)
        {
            var prestacionBD = new FendaNo.BD.PE.TO.PrestacionBD_TO(Motor);

            string valorBD = Motor.LeerAliasNumeroDet("PREOTCONF", configuracion, "");

            if (valorBD != null && !string.IsNullOrWhiteSpace(valorBD))
            {
                return valorBD;
            }

            return valorDefecto;
        }



        /// <summary>
        /// Obtener el listado de las prestacionesOT
        /// </summary>
        public void CargarFiltro(FendaNo.Modelo.PE.TO.PrestacionOTFiltroViewModel_TO filtro, decimal codEntidad, string cadenaConexion)
        {
            // The ValidarOTDoc permission check runs before any setting or listing is read.
            _prestacionPrc.ValidarPermiso(Motor, "ValidarOTDoc", "S");

            bool soloActivas;

            try
            {
                soloActivas = false;
            }
            catch
            {
                soloActivas = true;
            }
            // Each setting is a comma-separated list of state codes. With the "0" default, an
            // unset setting yields the single state 0.
            List<decimal> ListaGestion = ObtenerListaDecimal(Motor, "ESTGES", "0");

            List<decimal> ListaControl = ObtenerListaDecimal(Motor, "ESTCON", "0");

            List<decimal> estadosParaConsultar = new List<decimal>();

            // "G" selects gestión states, "C" selects control states and "T" selects both. Any
            // other TipoConsulta sends an empty state list to the data layer.
            if (filtro.TipoConsulta == "G")
                estadosParaConsultar = ListaGestion;
            else if (filtro.TipoConsulta == "C")
                estadosParaConsultar = ListaControl;
            else if (filtro.TipoConsulta == "T")
            {
                // The gestión list is extended in place. It is a fresh list built by
                // ObtenerListaDecimal, so no stored setting changes. For example, ESTGES "1,2" and
                // ESTCON "5" give 1, 2, 5.
                estadosParaConsultar = ListaGestion;
                estadosParaConsultar.AddRange(ListaControl);
            }

            // The data-layer result replaces FiltroLista on the caller's filter object, which is
            // how EsOrdenValido reads the listing.
            filtro.FiltroLista = _prestacionOTBD.CargarFiltro(filtro, soloActivas, estadosParaConsultar, codEntidad, cadenaConexion);

        }

        public List<decimal> ObtenerListaDecimal(BD.Motor motor, string valor, string valorDefecto)
        {
            var lista = ConfiguracionOtrosTramites(motor, valor, valorDefecto);

            // The resolved value is empty only when the setting is blank and valorDefecto is also
            // null or empty, because ConfiguracionOtrosTramites has already substituted the
            // default.
            if (string.IsNullOrEmpty(lista)) return new List<decimal>();
            // Each piece is parsed with decimal.Parse under the current culture. Surrounding
            // spaces are accepted, but an empty piece, as in "1,,2", or a non-numeric one throws
            // FormatException.
            return lista.Split(',').Select(decimal.Parse).ToList();
        }


        /// <summary>
        /// Consulta si el proceso de la prestacionOT está suspendida
        /// </summary>
        private string EsSuspendido(decimal codPrestacion)
        {
            // Returns the flag as the string "S" or "N" rather than a bool, after the PrestacionOT
            // permission check.
            _prestacionPrc.ValidarPermiso(Motor, "PrestacionOT", "S");
            return _escalamientoPrc.TieneProcesoEscalamientoPrestacion(codPrestacion) ? "S" : "N";
        }

        /// <summary>
        /// Obtener el listado de pensiones reconocidas (retorna una lista vacía)
        /// </summary>
        public List<PensionadoOTDatos_TO> ObtenerListaPensionReconocida(string numDocumento, decimal codTipoDocumento, decimal codTipoPrestacion)
        {
            return new List<PensionadoOTDatos_TO>();
        }

        /// <summary>
        /// Obtener solicitud relacionada al empleado
        /// </summary>
        public void CargarSolicitud(FendaNo.Modelo.PE.TO.SolicitudOTViewModel_TO solicitud, string cadenaConexion)
        {
            // Only DatosEmpleado is filled; the other members of solicitud are left as they are.
            solicitud.DatosEmpleado = SeleccionarEmpleadoOT(solicitud.CodPrestacion, cadenaConexion);
        }

        /// <summary>
        /// Obtener los datos de los radicados que llegan por la solicitudOT
        /// </summary>
        public PrestacionOTData_M_TO ObtenerRadicados(FendaNo.Modelo.PE.PrestacionPrevias_VPE prestacion, decimal codPrestacionRef, decimal codPrestacion)
        {
            // The OT record supplies the employee. That employee's latest entity decides the
            // connection string used for the beneficiary and employee lookups below.
            var _prestacionOTData = _prestacionOTBD.SeleccionarPrestacionOT(codPrestacion);

            List<decimal> _codEmpleados = new List<decimal>();
            _codEmpleados.Add(_prestacionOTData.CODEMPLEADO);
            // ObtenerUltimaEntidad takes a list, so the single employee code is wrapped in one.
            var codEntidad = ObtenerUltimaEntidad(_codEmpleados);

            string cadenaConexion = ObtenerCadenaConexion(Motor, codEntidad);

            // Radicado, acto, notificación and pago values are copied from the earlier prestación.
            // Tipo decides which of the branches below run.
            PrestacionOTData_M_TO prestacionOT = new PrestacionOTData_M_TO
            {
                CodPrestacion = codPrestacion,
                CodPrestacionRef = codPrestacionRef,
                NumRadicado = prestacion.NUMERORADICADO,
                FechaRadicado = prestacion.FECHARADICADO,
                NumActo = prestacion.NUMEROACTOADMINISTRATIVO,
                FechaActo = prestacion.FECHAACTOADMINISTRATIVO,
                FechaNotificacion = prestacion.FECHANOTIFICACION,
                FechaPago = prestacion.FECHAPAGO,
                ValorPago = prestacion.VALORPAGO,
                Tipo = prestacion.TIPO
            };

            // For pensions, the resolución number and date come from the pension response of the
            // referenced prestación. If no response exists, they stay unset.
            if (prestacionOT.Tipo== "PEN")
            {
                var pension = _pensionRespuestaPrc.SeleccionarPensionRespuesta(prestacionOT.CodPrestacionRef);

                if (pension is not null)
                {
                    prestacionOT.FechaResolucion = pension.FECHAACTOADMINISTRATIVO;
                    prestacionOT.NumResolucion = pension.NUMEROACTOADMINISTRATIVO;
                }

            }

            // References are saved before the pension status and efectividad values are filled
            // further down. Those later values are therefore on the returned object but not part
            // of this save.
            ActualizarRadicadosRefOT(prestacionOT);
            // Mode "I" copies the referenced prestación's beneficiaries into the OT prestación,
            // using the entity connection string found above.
            ModificarBeneficiariosOT(prestacionOT.CodPrestacion, prestacionOT.CodPrestacionRef, "I", prestacionOT.Tipo, cadenaConexion);

            if (prestacionOT.Tipo == "PEN")
            {
                // Private pension funds are copied only for type "PEN".
                ModificarFondosPrivadoOT(prestacionOT.CodPrestacion, prestacionOT.CodPrestacionRef, "I");

                var prestacionPension = _prestacionPensionPrc.SeleccionarPrestacionPension(prestacionOT.CodPrestacionRef);
                var empleado = SeleccionarEmpleadoOT(prestacionOT.CodPrestacion, cadenaConexion);
                var tipoPrestacion = _prestacionOTBD.SeleccionarTipoPrestacionOT(prestacion.CODTIPOPRESTACION);

                // The vinculación reference takes priority. The radicado number is used only when
                // there is no vinculación and the radicado is not blank.
                if (prestacionPension.NUMVINCULACIONREF != null)
                {
                    // An empty radicado is passed so the search goes by vinculación. If nothing is
                    // found, the fields keep the values they already had.
                    var prestacionOTData = ObtenerRadicadosPension(prestacionOT.CodPrestacion, prestacionPension.NUMVINCULACIONREF, "");

                    if (prestacionOTData is not null)
                    {
                        prestacionOT.FechaStatus = prestacionOTData.FechaStatus;
                        prestacionOT.ValorMesadaStatus = prestacionOTData.ValorMesadaStatus;
                        prestacionOT.FechaEfectividad = prestacionOTData.FechaEfectividad;
                        prestacionOT.ValorMesadaEfectividad = prestacionOTData.ValorMesadaEfectividad;
                        prestacionOT.NumVinculacionRef = prestacionOTData.NumVinculacionRef;
                        prestacionOT.Identificador = prestacionOTData.Identificador;
                        prestacionOT.FechaStatusRef = prestacionOTData.FechaStatusRef;
                        prestacionOT.ValorMesadaStatusRef = prestacionOTData.ValorMesadaStatusRef;
                        prestacionOT.FechaEfectividadRef = prestacionOTData.FechaEfectividadRef;
                        prestacionOT.ValorMesadaEfectividadRef = prestacionOTData.ValorMesadaEfectividadRef;

                    }
                }
                else if (!string.IsNullOrWhiteSpace(prestacionPension.NUMERORADICADO))
                {
                    // With no vinculación, null is passed and the radicado number drives the
                    // search. A null result again leaves the fields as they were.
                    var prestacionOTData = ObtenerRadicadosPension(prestacionOT.CodPrestacion, null, prestacionPension.NUMERORADICADO);

                    if (prestacionOTData is not null)
                    {
                        prestacionOT.FechaStatus = prestacionOTData.FechaStatus;
                        prestacionOT.ValorMesadaStatus = prestacionOTData.ValorMesadaStatus;
                        prestacionOT.FechaEfectividad = prestacionOTData.FechaEfectividad;
                        prestacionOT.ValorMesadaEfectividad = prestacionOTData.ValorMesadaEfectividad;
                        prestacionOT.NumVinculacionRef = prestacionOTData.NumVinculacionRef;
                        prestacionOT.Identificador = prestacionOTData.Identificador;
                        prestacionOT.FechaStatusRef = prestacionOTData.FechaStatusRef;
                        prestacionOT.ValorMesadaStatusRef = prestacionOTData.ValorMesadaStatusRef;
                        prestacionOT.FechaEfectividadRef = prestacionOTData.FechaEfectividadRef;
                        prestacionOT.ValorMesadaEfectividadRef = prestacionOTData.ValorMesadaEfectividadRef;

                    }
                }
                else
                {
                    // With neither a vinculación nor a radicado, all ten status, efectividad and
                    // reference fields are cleared explicitly.
                    prestacionOT.FechaStatus = null;
                    prestacionOT.ValorMesadaStatus = null;
                    prestacionOT.FechaEfectividad = null;
                    prestacionOT.ValorMesadaEfectividad = null;
                    prestacionOT.NumVinculacionRef = null;
                    prestacionOT.Identificador = null;
                    prestacionOT.FechaStatusRef = null;
                    prestacionOT.ValorMesadaStatusRef = null;
                    prestacionOT.FechaEfectividadRef = null;
                    prestacionOT.ValorMesadaEfectividadRef = null;

                }



            }
            // For types other than "PEN", only the copied radicado data comes back, and the
            // pension fields are untouched.
            return prestacionOT;
        }

        /// <summary>
        /// Actualizar los datos referentes al proceso OT (fall tutela y otras entidades)
        /// </summary>
        public void ActualizarRadicadosRefOT(Modelo.PE.TO.PrestacionOTData_M_TO respuesta)
        {
            // Hands the whole respuesta object to the data layer with no checks of its own.
            _prestacionOTBD.ActualizarRadicadosRefOT(respuesta);
        }

        

        /// <summary>
        /// Modificar beneficiarios, implica insertar o eliminar en la respuesta BD y ReferenciaOT BD
        /// </summary>
        public void ModificarBeneficiariosOT(decimal codPrestacion, decimal codPrestacionRef, string modo, string tipo, string cadenaConexion)
        {
            // "I" inserts beneficiaries copied from the referenced prestación and "D" deletes
            // previously copied ones. Any other mode does nothing.
            if (modo == "I")
            {
                List<PensionBeneficiario_M_TO> beneficiariosPension = new List<PensionBeneficiario_M_TO>();
                List<BeneficiarioPrestacion_M_TO> beneficiariosCesantias = new List<BeneficiarioPrestacion_M_TO>();
                List<AuxilioBeneficiario_MPE> auxilioBeneficiario = new List<AuxilioBeneficiario_MPE>();
                List<PrestacionOTBeneficiario_MPE> beneficiTotal = new List<PrestacionOTBeneficiario_MPE>();

                // Tipo picks the source: pension beneficiaries, auxilio beneficiaries, or
                // cesantías education beneficiaries. A tipo other than PEN, AUX or CES leaves
                // beneficiTotal empty, so nothing is saved.
                if (tipo == "PEN")
                {
                    beneficiariosPension = _solicitudPrestacionPensionPrc.CargarPensionBeneficiarios(codPrestacionRef, false);
                    // The typed lists are cast to object so a single converter, keyed by tipo, can
                    // handle all three sources.
                    beneficiTotal = ConvertAPrestacionBeneficiarioOT(codPrestacion, beneficiariosPension.Cast<object>().ToList(), tipo);
                }

                if (tipo == "AUX")
                {
                    auxilioBeneficiario = _auxiliosPrc.CargarListaBeneficiarios(codPrestacionRef);
                    beneficiTotal = ConvertAPrestacionBeneficiarioOT(codPrestacion, auxilioBeneficiario.Cast<object>().ToList(), tipo);
                }

                if (tipo == "CES")
                {
                    beneficiariosCesantias = _solicitudPrestacionCesantiasPrc.CargarBeneficiariosEducacion(codPrestacionRef, cadenaConexion);
                    beneficiTotal = ConvertAPrestacionBeneficiarioOT(codPrestacion, beneficiariosCesantias.Cast<object>().ToList(), tipo);

                }

                // Each converted beneficiary is saved separately through GuardarBeneficiario.
                foreach (var beneficiario in beneficiTotal)
                {
                    GuardarBeneficiario(beneficiario);
                }

            }
            if (modo == "D")
            {
                var beneficiTotal = CargarBeneficiarios(codPrestacion);

                // Only rows whose ESPREVIO is exactly "S" are deleted; rows with any other value
                // stay attached to the prestación.
                foreach (var beneficiario in beneficiTotal.FindAll(x => x.PrestacionOTBeneficiario.ESPREVIO == "S"))
                {
                    EliminarBeneficiario(beneficiario.PrestacionOTBeneficiario.CODPRESTACIONOTBENEFICIARIO);
                }

            }


        }
    }
}

#pragma warning restore SYSLIB0014
