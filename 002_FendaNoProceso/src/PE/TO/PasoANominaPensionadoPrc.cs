/*
 * Prepares and runs the move of a pensioner into payroll. ValidarPasoAPensionadoConfiguracion
 * checks the configuration rows: their actions, their source types, and that every reference
 * points to a column filled earlier. REFDOC rows are checked against _destinoListaDoc.
 * ObtenerCodEmpleadoNuevo either finds an existing employee by document or hands out the next
 * code, and _llavePrimariaTomada records codes already given so repeated calls stay distinct.
 * EjecutarQueriesPasoANomina runs the docente's queries and then each beneficiary's queries in one
 * transaction. The first failure cancels the transaction and reports which query broke.
 */
using FendaNo.Modelo;
using FendaNo.Modelo.PE.TO;
using FendaNo.Modelo.PP.TO;
using FendaNo.BD.PE.TO;
using FendaNo.Proceso.HG.TO;

namespace FendaNo.Proceso.PE.TO {
    public class PasoANominaPensionadoPrc : BasePrc {
        #region Campos

        private PasoANominaPensionadoBD_TO _pasoANominaPensionadoBD;

        /// <summary>
        /// Keyed by table name, this holds the last primary key this instance handed out.
        /// ObtenerCodEmpleadoNuevoI increments it instead of asking the database again.
        /// </summary>
        private Dictionary<string, decimal> _llavePrimariaTomada;

        readonly FendaNo.BD.PE.TO.AuxiliosBD_TO _auxiliosBD_TO;

        private string _formatoFecha = "yyyy/MM/dd";
        private List<PasoAPensionadoDestino_M_TO> _destinoLista = new List<PasoAPensionadoDestino_M_TO>();
        /// <summary>
        /// Holds the docente's destinations with their detail columns. REFDOC rows are valid only
        /// if they point at a destination and column in this list. While it is empty, every REFDOC
        /// row fails validation.
        /// </summary>
        private List<PasoAPensionadoDestino_M_TO> _destinoListaDoc = new List<PasoAPensionadoDestino_M_TO>();

        #endregion
        #region Constructors

        /// <summary>
        /// Both database objects use the base class's Motor.
        /// </summary>
        public PasoANominaPensionadoPrc(FendaNo.BD.Motor motor) : base(motor) {
            _pasoANominaPensionadoBD = new PasoANominaPensionadoBD_TO(Motor);
            _auxiliosBD_TO = new FendaNo.BD.PE.TO.AuxiliosBD_TO(Motor);
        }

        #endregion
        #region Metodos

        /// <summary>
        /// Runs all docente queries first, then all queries of each beneficiary in list order,
        /// inside one transaction. It commits only after every query succeeds. Each dictionary key
        /// names its query for the error message, and each value is the SQL that runs.
        /// </summary>
        private void EjecutarQueriesPasoANomina(Dictionary<string, string> queryDinamicoDoc, List<Dictionary<string, string>> queryDinamicoBenLista) {
            // This local object shadows the field of the same name. The transaction opened below
            // therefore belongs to this new instance and not to the field's.
            PasoANominaPensionadoBD_TO _pasoANominaPensionadoBD = new PasoANominaPensionadoBD_TO(Motor);
            try {
                _pasoANominaPensionadoBD.IniciarTransaccionPensionadoContexto();

                foreach (KeyValuePair<string, string> kvp in queryDinamicoDoc) {
                    try {
                        _pasoANominaPensionadoBD.EjecutarQuery(kvp.Value);
                    }
                    catch (Exception e1) {
                        string s1 = ObtenerCadenaMensajeException(e1);
                        // Wraps the failure with the query key and the whole chain of inner
                        // messages. The outer catch still sees it and rolls back.
                        throw new ApplicationException("Error ejecutando el query de " + kvp.Key + " para el docente. " + s1);
                    }
                }

                foreach (Dictionary<string, string> queryDinamicoBen in queryDinamicoBenLista) {
                    foreach (KeyValuePair<string, string> kvp in queryDinamicoBen) {
                        try {
                            _pasoANominaPensionadoBD.EjecutarQuery(kvp.Value);
                        }
                        catch (Exception e1) {
                            string s1 = ObtenerCadenaMensajeException(e1);
                            throw new ApplicationException("Error ejecutando el query de " + kvp.Key + " para el beneficiario. " + s1);
                        }
                    }
                }
                _pasoANominaPensionadoBD.ConfirmarTransaccionPensionadoContexto();
            }
            catch {
                _pasoANominaPensionadoBD.CancelarTransaccionPensionadoContexto();
                throw;
            }
        }

        /// <summary>
        /// Builds one line from the exception chain. Trailing periods are stripped from each
        /// message, and the messages are joined with ". ". For example, "Query failed." with inner
        /// "Timeout." gives "Query failed. Timeout".
        /// </summary>
        public string ObtenerCadenaMensajeException(Exception exception) {
            List<string> listaMensajes = ObtenerListaMensajeException(exception);
            return string.Join(". ", listaMensajes.Select(x => x.TrimEnd('.')));
        }

        /// <summary>
        /// Follows InnerException links and collects each Message, outermost first. A null
        /// exception gives an empty list.
        /// </summary>
        public static List<string> ObtenerListaMensajeException(Exception exception) {
            List<string> listaMensajes = new List<string>();
            Exception exceptionAux = exception;
            
            while(exceptionAux != null)
            {
                listaMensajes.Add(exceptionAux.Message);
                exceptionAux = exceptionAux.InnerException;
            }
            
            return listaMensajes;
        }

        /// <summary>
        /// Applies the rules in a fixed order and stops at the first rule any row breaks. The order
        /// is: non-empty list, known destination action, R only on EMPLEADO_TPP, column action for
        /// U and R, known source type, then the requirements for each source type. The catch
        /// rethrows the message with the offending rows appended.
        /// </summary>
        private void ValidarPasoAPensionadoConfiguracion(List<PasoAPensionado_M_TO> pasoAPensionadoLista) {
            string[] acciones = { "S", "I", "U", "R" };
            string[] accionesColumna = { "S", "U", "UN" };
            string[] accionesQueObliganAccionColumna = { "U", "R" };
            string[] tiposOrigen = { "VFI", "CON", "REF", "REFDOC", "EMP", "VIN", "VDE", "PEN" };
            string[] tiposValor = { "C", "N", "F" };
            IEnumerable<PasoAPensionado_M_TO> listaError = null;

            try {
                if(pasoAPensionadoLista == null || !pasoAPensionadoLista.Any()) throw new ApplicationException("No fue posible cargar la configuración para el paso a nomina");

                // listaError is a deferred LINQ query, so the catch block evaluates it again to
                // name the offending rows.
                listaError = pasoAPensionadoLista.Where(x => !acciones.Contains(x.PasoAPensionadoDestino.ACCION));
                if(listaError != null && listaError.Any()) throw new ApplicationException("Acción desconocida. (Acciones válidas: " + string.Join(", ", acciones) + ")");

                listaError = pasoAPensionadoLista
                    .Where(x =>
                        x.PasoAPensionadoDestino.ACCION == "R" &&
                        x.PasoAPensionadoDestino.DESTINO != "EMPLEADO_TPP"
                    );
                if(listaError != null && listaError.Any()) throw new ApplicationException("La acción R solo es válida par el destino EMPLEADO_TPP");

                listaError = pasoAPensionadoLista.Where(x => accionesQueObliganAccionColumna.Contains(x.PasoAPensionadoDestino.ACCION) && !accionesColumna.Contains(x.PasoAPensionadoDestinoDet.ACCION));
                if(listaError != null && listaError.Any()) throw new ApplicationException("Acción columna desconocida. (Acciones columna válidas: " + string.Join(", ", accionesColumna) + ")");

                listaError = pasoAPensionadoLista.Where(x => !tiposOrigen.Contains(x.PasoAPensionadoDestinoDet.TIPOORIGEN));
                if(listaError != null && listaError.Any()) throw new ApplicationException("Tipo de origen desconocido. (Tipos de origen válidos: " + string.Join(", ", tiposOrigen) + ")");

                // A VFI row needs both a fixed value and its type, and the type must be C, N or F.
                // Whitespace-only text counts as missing.
                listaError = pasoAPensionadoLista.Where(x =>
                    x.PasoAPensionadoDestinoDet.TIPOORIGEN == "VFI"
                    &&
                    (
                        (string.IsNullOrWhiteSpace(x.PasoAPensionadoDestinoDet.VALORFIJO) || string.IsNullOrWhiteSpace(x.PasoAPensionadoDestinoDet.TIPOVALORFIJO))
                        || !tiposValor.Contains(x.PasoAPensionadoDestinoDet.TIPOVALORFIJO)
                    )
                );
                if(listaError != null && listaError.Any()) throw new ApplicationException("Error en la configuración de un tipo origen VF. (Tipos de valor válidos: " + string.Join(", ", tiposValor) + ")");

                // A CON row needs an attached query and the name of the query field to read.
                listaError = pasoAPensionadoLista.Where(x =>
                    x.PasoAPensionadoDestinoDet.TIPOORIGEN == "CON"
                    &&
                    (
                        x.PasoAPensionadoConsulta == null
                        || string.IsNullOrWhiteSpace(x.PasoAPensionadoDestinoDet.CONSULTACAMPO)
                    )
                );
                if(listaError != null && listaError.Any()) throw new ApplicationException("Error en la configuración de un tipo origen CON");

                // A REF row must name, through DESTINOREF and DESTINOCAMPOREF, a column that is
                // filled earlier. In the same destination that means a lower column ORDEN; in
                // another destination it means a lower destination ORDEN. For example, a column
                // with ORDEN 5 may reference a column with ORDEN 3 in its own destination, but not
                // one with ORDEN 7.
                listaError = pasoAPensionadoLista.Where(x =>
                    x.PasoAPensionadoDestinoDet.TIPOORIGEN == "REF" &&
                    !pasoAPensionadoLista.Any(y =>
                        (y.PasoAPensionadoDestinoDet.DESTINO == x.PasoAPensionadoDestinoDet.DESTINOREF && y.PasoAPensionadoDestinoDet.DESTINOCAMPO == x.PasoAPensionadoDestinoDet.DESTINOCAMPOREF) &&
                        (
                            (y.PasoAPensionadoDestinoDet.DESTINO == x.PasoAPensionadoDestinoDet.DESTINO && y.PasoAPensionadoDestinoDet.ORDEN < x.PasoAPensionadoDestinoDet.ORDEN) ||
                            (y.PasoAPensionadoDestinoDet.DESTINO != x.PasoAPensionadoDestinoDet.DESTINO && y.PasoAPensionadoDestino.ORDEN < x.PasoAPensionadoDestino.ORDEN)
                        )
                    )
                );
                if(listaError != null && listaError.Any()) throw new ApplicationException("Error en la configuración de un tipo origen REF");

                listaError = pasoAPensionadoLista.Where(x =>
                    x.PasoAPensionadoDestinoDet.TIPOORIGEN == "REFDOC" &&
                    !_destinoListaDoc.Any(y =>
                        y.Destino.DESTINO == x.PasoAPensionadoDestinoDet.DESTINOREF &&
                        y.DestinoDetLista.Any(z => z.DESTINOCAMPO == x.PasoAPensionadoDestinoDet.DESTINOCAMPOREF)
                    )
                );
                if(listaError != null && listaError.Any()) throw new ApplicationException("Error en la configuración de un tipo origen REFDOC");

                // A VIN row needs a destination with a lower ORDEN that fills
                // EMPLEADO_TPP.CODEMPLEADO. Because that row must be in a different destination, a
                // VIN row inside EMPLEADO_TPP itself always fails.
                listaError = pasoAPensionadoLista.Where(x =>
                    x.PasoAPensionadoDestinoDet.TIPOORIGEN == "VIN" &&
                    !pasoAPensionadoLista.Any(y =>
                        y.PasoAPensionadoDestinoDet.DESTINO == "EMPLEADO_TPP" &&
                        y.PasoAPensionadoDestinoDet.DESTINOCAMPO == "CODEMPLEADO" &&
                        y.PasoAPensionadoDestinoDet.DESTINO != x.PasoAPensionadoDestinoDet.DESTINO &&
                        y.PasoAPensionadoDestino.ORDEN < x.PasoAPensionadoDestino.ORDEN
                    )
                );
                if(listaError != null && listaError.Any()) throw new ApplicationException("Error en la configuración de un tipo origen VIN");

                // Same rule as VIN, but the earlier row must fill VINCULACION_TPP.NUMVINCULACION.
                listaError = pasoAPensionadoLista.Where(x =>
                    x.PasoAPensionadoDestinoDet.TIPOORIGEN == "VDE" &&
                    !pasoAPensionadoLista.Any(y =>
                        y.PasoAPensionadoDestinoDet.DESTINO == "VINCULACION_TPP" &&
                        y.PasoAPensionadoDestinoDet.DESTINOCAMPO == "NUMVINCULACION" &&
                        y.PasoAPensionadoDestinoDet.DESTINO != x.PasoAPensionadoDestinoDet.DESTINO &&
                        y.PasoAPensionadoDestino.ORDEN < x.PasoAPensionadoDestino.ORDEN
                    )
                );
                if(listaError != null && listaError.Any()) throw new ApplicationException("Error en la configuración de un tipo origen VDE");
            }
            catch(Exception ex) {
                string cadenaDatos = "";
                // Each offending row is listed as DESTINO.DESTINOCAMPO (TIPOPERSONA). For the
                // empty-list error, listaError is still null, so nothing is appended.
                if(listaError != null && listaError.Any()) cadenaDatos = string.Join(", ", listaError.Select(x => $"{x.PasoAPensionadoDestinoDet.DESTINO}.{x.PasoAPensionadoDestinoDet.DESTINOCAMPO} ({x.PasoAPensionadoDestinoDet.TIPOPERSONA})"));

                throw new ApplicationException(ex.Message + (!string.IsNullOrWhiteSpace(cadenaDatos) ? ": " + cadenaDatos : ""));
            }
        }

        private string ObtenerCodEmpleadoNuevo(PasoAPensionadoDestino_MPP_TO destino, List<PasoAPensionadoDestinoDet_MPP_TO> destinoDetLista) {
            if(destino.ACCION == "I") return ObtenerCodEmpleadoNuevoI();

            string valTipoDocumento = destinoDetLista.FirstOrDefault(x => x.DESTINOCAMPO == "CODTIPODOCUMENTO")?.VALOR ?? "";
            string numDocumento = destinoDetLista.FirstOrDefault(x => x.DESTINOCAMPO == "NUMDOCUMENTO")?.VALOR ?? "";
            // A missing CODTIPODOCUMENTO column becomes "", which fails the number check, so this
            // error covers both an absent value and a non-numeric one.
            if(!Validar.EsNumero(valTipoDocumento)) throw new ApplicationException("No fue posible cargar el CODTIPODOCUMENTO para obtener el código del empleado");
            if(string.IsNullOrWhiteSpace(numDocumento)) throw new ApplicationException("No fue posible cargar el NUMDOCUMENTO para obtener el código del empleado");

            decimal? codEmpleado = _pasoANominaPensionadoBD.ObtenerCodEmpleado(Convert.ToDecimal(valTipoDocumento), numDocumento);
            if(destino.ACCION == "U" && !codEmpleado.HasValue) throw new ApplicationException("No fue posible cargar el CODEMPLEADO para el tipo documento: " + valTipoDocumento + ", numero documento: " + numDocumento);
            if(codEmpleado.HasValue) return codEmpleado.Value.ToString("#0");
            return ObtenerCodEmpleadoNuevoI();
        }

        /// <summary>
        /// The first call reads ObtenerCodEmpleadoMax, adds one, stores the result under
        /// EMPLEADO_TPP and returns it. Later calls only increment the stored value. For example,
        /// if the read returns 500, successive calls return 501, 502 and 503.
        /// </summary>
        private string ObtenerCodEmpleadoNuevoI() {
            string tabla = "EMPLEADO_TPP";
            if(_llavePrimariaTomada.ContainsKey(tabla)) {
                decimal codEmpleadoMomentaneo = _llavePrimariaTomada[tabla];
                // The pre-increment stores and returns the new value, so the stored entry always
                // equals the last code handed out.
                _llavePrimariaTomada[tabla] = ++codEmpleadoMomentaneo;
                return codEmpleadoMomentaneo.ToString("#0");
            }

            PasoANominaPensionadoBD_TO pasoANominaPensionadoBD1 = new PasoANominaPensionadoBD_TO(Motor);
            decimal codEmpleado = pasoANominaPensionadoBD1.ObtenerCodEmpleadoMax();
            _llavePrimariaTomada.Add(tabla, ++codEmpleado);
            return codEmpleado.ToString("#0");
        }

        #endregion
    }
}
