/*
 * Pulls change transactions one at a time through IntegracionDUEBD, copies each into a local table
 * and confirms it back, then applies state, code and parent changes to dependencies. The responses
 * come back as text with XML-style tags, and ValorWSDUE reads single fields from them.
 * ExisteSiguienteTransaccion is the core step: it fetches one transaction, parses it into the
 * instance properties, adds hierarchy, name and alternate-code data, inserts the record and
 * confirms it. CargaInicial and CargarTablaIntermedia repeat that step a bounded number of times.
 * The properties are shared state, so methods that read Fecha, ValorNuevo or TipoObjetoModificado
 * need a transaction loaded first by ExisteSiguienteTransaccion or ObtenerTransaccionActual.
 */
using EvbeLio.EO.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Data;

namespace EvbeLio.EO.Proceso
{
    public class IntegracionDUEPrc : BasePrc
    {
        /// <summary>
        /// Single data-access object created in the constructor on the same Motor, used by every
        /// method except CargarFiltro, and disposed in Dispose.
        /// </summary>
        IntegracionDUEBD bdIntegracionDUE;
        #region Propiedades

        /// <summary>
        /// These fields hold the transaction currently loaded; numeric ones default to 0, text ones
        /// to empty and the date to DateTime.MinValue until a load replaces them.
        /// </summary>
        private decimal dCodTransaccion = 0;
        private String sAtributoModificado = String.Empty;
        private String sTipoObjetoModificado = String.Empty;
        private String sCodError = String.Empty;
        private decimal dEstablecimiento = 0;
        private DateTime dtFecha = DateTime.MinValue;
        private String sMensajeError = String.Empty;
        private decimal dCodObjeto = 0;
        private String sOperacion = String.Empty;
        private String sOrigen = String.Empty;
        private String sValorAnterior = String.Empty;
        private decimal dCodValor = 0;
        private String sValorNuevo = String.Empty;
        private String sEstado = String.Empty;
        private String sDescripcionPadre = String.Empty;
        private String sDependencia = String.Empty;
        private String sCodAlterno = String.Empty;

        public decimal CodTransaccion
        {
            get { return dCodTransaccion; }
            set { dCodTransaccion = value; }
        }

        public String AtributoModificado
        {
            get { return sAtributoModificado; }
            set { sAtributoModificado = value; }
        }

        public String TipoObjetoModificado
        {
            get { return sTipoObjetoModificado; }
            set { sTipoObjetoModificado = value; }
        }

        public String CodError
        {
            get { return sCodError; }
            set { sCodError = value; }
        }

        public decimal Establecimiento
        {
            get { return dEstablecimiento; }
            set { dEstablecimiento = value; }
        }

        public DateTime Fecha
        {
            get { return dtFecha; }
            set { dtFecha = value; }
        }

        public String MensajeError
        {
            get { return sMensajeError; }
            set { sMensajeError = value; }
        }

        public decimal CodObjeto
        {
            get { return dCodObjeto; }
            set { dCodObjeto = value; }
        }

        public String Operacion
        {
            get { return sOperacion; }
            set { sOperacion = value; }
        }

        public String Origen
        {
            get { return sOrigen; }
            set { sOrigen = value; }
        }

        public String ValorAnterior
        {
            get { return sValorAnterior; }
            set { sValorAnterior = value; }
        }

        public decimal CodValor
        {
            get { return dCodValor; }
            set { dCodValor = value; }
        }

        public String ValorNuevo
        {
            get { return sValorNuevo; }
            set { sValorNuevo = value; }
        }

        public String Estado
        {
            get { return sEstado; }
            set { sEstado = value; }
        }

        public String DescripcionPadre
        {
            get { return sDescripcionPadre; }
            set { sDescripcionPadre = value; }
        }

        public String Dependencia
        {
            get { return sDependencia; }
            set { sDependencia = value; }
        }

        public String CodAlterno
        {
            get { return sCodAlterno; }
            set { sCodAlterno = value; }
        }

        #endregion
        public IntegracionDUEPrc(Motor MotorBD) : base(MotorBD)
        {
            bdIntegracionDUE = new IntegracionDUEBD(MotorBD);
        }
        
        /// <summary>
        /// Builds its command with a new IntegracionDUEBD on the same Motor rather than the shared
        /// bdIntegracionDUE field.
        /// </summary>
        public IDbCommand CargarFiltro()
        {
            IntegracionDUEBD oIntegracionDUEBD = new IntegracionDUEBD(Motor);
            IDbCommand dbCommand;

            dbCommand = oIntegracionDUEBD.CargarFiltro();

            return dbCommand;
        }
        /// <summary>
        /// The data object is disposed only on an explicit dispose, but the reference is cleared in
        /// both cases so later calls on this instance fail.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing) bdIntegracionDUE.Dispose();

            bdIntegracionDUE = null;
            base.Dispose(disposing);
        }
        public void Actualizar(decimal codTransaccion, String estado)
        {
            bdIntegracionDUE.Actualizar(codTransaccion, estado);
        }
        /// <summary>
        /// Passes the Fecha of the loaded transaction along, so a transaction must be loaded before
        /// this is called.
        /// </summary>
        public void ActualizarCodDane(String codAlternoViejo, String codAlternoNuevo)
        {
            bdIntegracionDUE.ActualizarCodDane(codAlternoViejo, codAlternoNuevo, Fecha);
        }
        public void ActualizarEstado(String codDependencias, String estado, Object fecha, Object fechaIni)
        {
            bdIntegracionDUE.ActualizarEstado(codDependencias, estado, fecha, fechaIni);
        }
        public void ActualizarTipo(string codDependencia, int codDependenciaTipo)
        {
            bdIntegracionDUE.ActualizarTipo(codDependencia, codDependenciaTipo);
        }
        /// <summary>
        /// Each pass fetches, stores and confirms the next transaction through
        /// ExisteSiguienteTransaccion, then confirms the code left in CodTransaccion again; it
        /// stops at the first fetch that reports an error or after 15 passes.
        /// </summary>
        public void CargaInicial()
        {
            Int32 cont = 0;

            while (ExisteSiguienteTransaccion() && cont != 15) 
            {
                bdIntegracionDUE.ConfirmarTransaccion(Decimal.ToInt64(CodTransaccion),true);
                cont++;
            }
        }
        public void CargarTablaIntermedia()
        {
            Int32 cont = 0;
            // The batch size comes from the configuration value read with key 5020 and fallback
            // "20"; text that is not an integer makes Int32.Parse throw before anything is
            // processed.
            Int32 cantRegProc = Int32.Parse(Motor.LeerConfiguracion(5020, "20").ToString());

            // A result of 0 skips the confirmation check and goes straight to the batch loop.
            decimal codTranPriSol = ObtenerCodTransaccionUltimaPeticion();

            if (codTranPriSol != 0)
            {
                //*****************Valida Confirmacion de la ultima transaccion de la primera Solicitud*******************
                String rta = ValidaConexionConfirmandoTransaccion(decimal.ToInt64(codTranPriSol), true);

                Boolean FlagRtaConfirTrans = false;
                // Only the exact tag text with the value true counts as confirmed; any other
                // response, including the message for code 0, leaves the flag false.
                FlagRtaConfirTrans = (Boolean)(rta.Contains("<ns2:rtaASuConfirmacion>true</ns2:rtaASuConfirmacion>"));
                // Each code that is not confirmed is skipped, and the next code up is tried until
                // the service accepts one or the batch size of attempts is used up.
                Int32 intentos = 0;
                while (FlagRtaConfirTrans != true && intentos < cantRegProc)
                {
                    codTranPriSol += 1;
                    FlagRtaConfirTrans = ConfirmaTransaccion(Decimal.ToInt64(codTranPriSol), true);
                    intentos++;
                }
            }

            // Processes at most cantRegProc transactions, and stops early when the next fetch
            // reports an error.
            while (ExisteSiguienteTransaccion() && cont != cantRegProc)
            {
                bdIntegracionDUE.ConfirmarTransaccion(Decimal.ToInt64(CodTransaccion), true);
                cont++;
            }
        }
        /// <summary>
        /// Returns false without contacting the data layer when the code is 0; otherwise it returns
        /// true only if the response contains the confirmation tag with the value true.
        /// </summary>
        public bool ConfirmaTransaccion(Int64 codTransaccion, Boolean confirmacion)
        {
            Boolean rtaConfirmarTransaccion;

            if (codTransaccion != 0)
            {
                //*****************Valida Confirmacion de la transaccion actual*******************
                String rta = bdIntegracionDUE.ConfirmarTransaccion(codTransaccion, confirmacion);

                rtaConfirmarTransaccion = false;
                rtaConfirmarTransaccion = (Boolean)(rta.Contains("<ns2:rtaASuConfirmacion>true</ns2:rtaASuConfirmacion>"));

                return rtaConfirmarTransaccion;
            }
            else
                return false;

        }
        /// <summary>
        /// Runs the select first so the returned table reflects the current data of the data
        /// object.
        /// </summary>
        public DataTable DataSourceIntegracionDUE()
        {
            bdIntegracionDUE.Seleccionar();

            return bdIntegracionDUE.DataSourceIntegracionDUE;
        }
        /// <summary>
        /// The new value is upper-cased and searched for "CIERRE" first, so a value containing both
        /// words is treated as a closure, and a value containing neither changes nothing. A closure
        /// marks the dependency "N", passes Fecha as the first date and DBNull as the second, and
        /// always cascades to its listed dependencies. An activation marks it "S" with the dates
        /// swapped and cascades only when the changed object is a SEDE.
        /// </summary>
        public void DependenciasACambiarEstado(String codDependencia)
        {
            if (ValorNuevo.ToUpper().Contains("CIERRE"))
            {
                this.ActualizarEstado(codDependencia, "N", this.Fecha, System.DBNull.Value);

                DataTable dtDependencias = bdIntegracionDUE.ObtenerDependenciasACambiarEstado(codDependencia);
                if (dtDependencias != null)
                {
                    for (int i = 0; i < dtDependencias.Rows.Count; i++)
                    {
                        DataRow dr = dtDependencias.Rows[i];
                        this.ActualizarEstado(dr["CodDependencia"].ToString(), "N", this.Fecha, System.DBNull.Value);
                    }
                }
            }
            else
                if (ValorNuevo.ToUpper().Contains("ACTIVO"))
                {
                    this.ActualizarEstado(codDependencia, "S", System.DBNull.Value, this.Fecha);

                    if (TipoObjetoModificado.ToUpper().Equals("SEDE"))
                    {
                        DataTable dtDependencias = bdIntegracionDUE.ObtenerDependenciasACambiarEstado(codDependencia);
                        if (dtDependencias != null)
                        {
                            for (int i = 0; i < dtDependencias.Rows.Count; i++)
                            {
                                DataRow dr = dtDependencias.Rows[i];
                                this.ActualizarEstado(dr["CodDependencia"].ToString(), "S", System.DBNull.Value, this.Fecha);
                            }
                        }
                    }
                        
                }
        }
        /// <summary>
        /// Returns true only when a last processed code exists (not 0) and equals the given code;
        /// for example, with stored code 120, passing 120 gives true and passing 119 gives false.
        /// </summary>
        public Boolean EsUltimaPeticionProcesada(decimal codTransaccion)
        {
            Boolean rta = false;

            decimal codTransUltPet = ObtenerCodTransaccionUltimaPeticionProcesada();

            if (codTransUltPet == 0)                                                
                rta = false;
            else
            {
                if (codTransaccion == codTransUltPet)                               
                    rta = true;
            }

            return rta;

        }
        public Boolean ExistenDependenciasACambiarEstado(String codDependencia)
        {
            return bdIntegracionDUE.ExistenDependenciasACambiarEstado(codDependencia);
        }
        public Boolean ExistenDependenciasConMismoCodigoAlterno(String codAlterno)
        {
            return bdIntegracionDUE.ExistenDependenciasConMismoCodigoAlterno(codAlterno);
        }
        public Boolean ExistenPersonasActivasEnDependencia(String codDependencia)
        {
            return bdIntegracionDUE.ExistenPersonasActivasEnDependencia(codDependencia);
        }

        
        /// <summary>
        /// Returns false without changing any property when the response contains "codigoError" or
        /// "mensajeError" anywhere in its text; otherwise it fills the properties and returns true,
        /// even if the id was missing.
        /// </summary>
        public bool ExisteSiguienteTransaccion()
        {
            String resultado = bdIntegracionDUE.ObtenerSiguienteTransaccion();


            if (resultado.Contains("codigoError") || resultado.Contains("mensajeError"))
                return false;
            else
            {
                // Numeric fields that are absent or not numeric become 0, because ValorWSDUE
                // returns "" for a missing tag.
                CodTransaccion = Validar.EsNumero(ValorWSDUE(resultado, "id"))
                    ? Decimal.Parse(ValorWSDUE(resultado, "id"))
                   : 0;

                AtributoModificado = ValorWSDUE(resultado, "atributo");

                TipoObjetoModificado = ValorWSDUE(resultado, "clase");

                CodError = ValorWSDUE(resultado, "codigoError");

                Establecimiento = Validar.EsNumero(ValorWSDUE(resultado, "establecimiento"))
                    ? Decimal.Parse(ValorWSDUE(resultado, "establecimiento"))
                   : 0;

                // The date is only used when its text is longer than 10 characters; the first 10
                // are read as year at 0-3, month at 5-6 and day at 8-9. Shorter text, or parts
                // that do not form a valid date, fall back to DateTime.Now.
                String stdFecha = ValorWSDUE(resultado, "fecha").Length > 10 ? (ValorWSDUE(resultado, "fecha")).Substring(0, 10) : "";

                if (!String.IsNullOrWhiteSpace(stdFecha))
                {
                    try
                    {
                        int anio = Int32.Parse(stdFecha.Substring(0, 4));
                        int mes = Int32.Parse(stdFecha.Substring(5, 2));
                        int dia = Int32.Parse(stdFecha.Substring(8, 2));
                        Fecha = new DateTime(anio, mes, dia);
                    }
                    catch
                    {
                        Fecha = DateTime.Now;
                    }

                }
                else
                    Fecha = DateTime.Now;

                MensajeError = ValorWSDUE(resultado, "mensajeError");

                CodObjeto = Validar.EsNumero(ValorWSDUE(resultado, "objetoId"))
                    ? Decimal.Parse(ValorWSDUE(resultado, "objetoId"))
                   : 0;

                Operacion = ValorWSDUE(resultado, "operacion");

                Origen = ValorWSDUE(resultado, "origen");

                ValorAnterior = ValorWSDUE(resultado, "valorAnterior");

                CodValor = Validar.EsNumero(ValorWSDUE(resultado, "valorId"))
                    ? Decimal.Parse(ValorWSDUE(resultado, "valorId"))
                   : 0;

                ValorNuevo = ValorWSDUE(resultado, "valorNuevo");

                // Estado is "C" only for a SEDE or ESTABLECIMIENTO that has operation "C" or whose
                // changed attribute is ESTADO, CODIGO or ESTABLECIMIENTO; every other combination
                // gets "N".
                if (TipoObjetoModificado.ToUpper().Equals("SEDE") || TipoObjetoModificado.ToUpper().Equals("ESTABLECIMIENTO"))
                    if (Operacion.ToUpper().Equals("C"))
                        Estado = "C";
                    else
                        if (AtributoModificado.ToUpper().Equals("ESTADO") || AtributoModificado.ToUpper().Equals("CODIGO") || AtributoModificado.ToUpper().Equals("ESTABLECIMIENTO"))
                            Estado = "C";
                        else
                            Estado = "N";
                else
                    Estado = "N";

                // Finds the hierarchy node to start from: a SEDE goes sede, then its
                // establishment, then its "jerarquia"; an ESTABLECIMIENTO uses the Establecimiento
                // field directly. Other object types keep 0.
                long valCodPadre = 0;
                if (this.TipoObjetoModificado.ToUpper().Equals("SEDE"))
                {
                    String stdCodEstablecimiento = this.bdIntegracionDUE.ObtenerSedePorId(Decimal.ToInt32(this.CodObjeto));
                    int codEstablecimiento = Validar.EsNumero(ValorWSDUE(stdCodEstablecimiento, "establecimiento")) ? Int32.Parse(ValorWSDUE(stdCodEstablecimiento, "establecimiento")) : 0;
                    String stdEstablecimiento = this.bdIntegracionDUE.ObtenerEstablecimientoPorId(codEstablecimiento);
                    valCodPadre = Validar.EsNumero(ValorWSDUE(stdEstablecimiento, "jerarquia")) ? long.Parse(ValorWSDUE(stdEstablecimiento, "jerarquia")) : 0;
                }
                else
                    if (this.TipoObjetoModificado.ToUpper().Equals("ESTABLECIMIENTO"))
                    {
                        String stdEstablecimiento = this.bdIntegracionDUE.ObtenerEstablecimientoPorId(Decimal.ToInt32(this.Establecimiento));
                        valCodPadre = Validar.EsNumero(ValorWSDUE(stdEstablecimiento, "jerarquia")) ? long.Parse(ValorWSDUE(stdEstablecimiento, "jerarquia")) : 0;
                    }
                
                // The loop climbs parent links until it reaches node 1 and keeps the last node
                // fetched before it. For example, starting at 57 with parent 12, whose parent is
                // 1, the description is name(57)-name(12). A start node whose parent is 1 yields
                // its own name twice, and a missing "padre" makes long.Parse throw out of this
                // method. When the start is 0, DescripcionPadre keeps its previous value.
                if(valCodPadre != 0)
                {

                    String stdJerarquia = this.bdIntegracionDUE.ObtenerJerarquiaPorId(valCodPadre);
                    String stdJerarquiaPadre = "";
                    while (!(valCodPadre == 1))
                    {
                        stdJerarquiaPadre = this.bdIntegracionDUE.ObtenerJerarquiaPorId(valCodPadre);
                        valCodPadre = long.Parse(ValorWSDUE(stdJerarquiaPadre, "padre"));

                    }

                    this.DescripcionPadre = ValorWSDUE(stdJerarquia, "nombre") + "-" + ValorWSDUE(stdJerarquiaPadre, "nombre");
                }
                

                String stdDependencia = String.Empty;

                try
                {

                    // For object types other than SEDE and ESTABLECIMIENTO, CodAlterno and
                    // Dependencia keep the values from the previous load.
                    if (this.TipoObjetoModificado.ToUpper().Equals("SEDE"))
                    {
                        stdDependencia = this.ObtenerSedePorId(Decimal.ToInt32(this.CodObjeto));
                        CodAlterno = ValorWSDUE(stdDependencia, "codigo");
                        Dependencia = ValorWSDUE(stdDependencia, "nombre");

                    }
                    else
                        if (this.TipoObjetoModificado.ToUpper().Equals("ESTABLECIMIENTO"))
                        {
                            stdDependencia = this.ObtenerEstablecimientoPorId(Decimal.ToInt32(this.Establecimiento));
                            CodAlterno = ValorWSDUE(stdDependencia, "codigo");
                            Dependencia = ValorWSDUE(stdDependencia, "nombre");
                        }

                    // Keeps at most the first 20 characters; a 25-character code is cut to 20.
                    CodAlterno = (CodAlterno.Length >= 20 ? CodAlterno.Substring(0, 20) : CodAlterno);
                }
                catch (Exception)
                {
                    CodAlterno = String.Empty;
                    Dependencia = String.Empty;
                }
                
                // A transaction without a usable id is neither stored nor confirmed, although the
                // method still returns true.
                if(CodTransaccion != 0)
                {
                    bdIntegracionDUE.Insertar(CodTransaccion, AtributoModificado, TipoObjetoModificado, CodError, Establecimiento, Fecha, MensajeError, CodObjeto, Operacion, Origen, ValorAnterior, CodValor, ValorNuevo, Estado, DescripcionPadre, Dependencia, CodAlterno);
                    bdIntegracionDUE.ConfirmarTransaccion(Decimal.ToInt64(CodTransaccion), true);
                }

                return true;
            }
        }
        /// <summary>
        /// Indexes row 0 directly, so it relies on the existence check having found at least one
        /// row. Codes are joined with " - ": rows A, B and C give "A - B - C" inside the warning
        /// sentence.
        /// </summary>
        public String MensajeComplementoAlActualizar(String codAlterno)
        {
            if (ExistenDependenciasConMismoCodigoAlterno(codAlterno))
            {
                DataTable dtCodDependencia = bdIntegracionDUE.ObtenerCodDependenciaPorCodAlterno(codAlterno);
                if (dtCodDependencia != null)
                {
                    String codigos = dtCodDependencia.Rows[0]["CodDependencia"].ToString();
                    for (int i = 1; i < dtCodDependencia.Rows.Count; i++)
                    {
                        DataRow dr = dtCodDependencia.Rows[i];
                        codigos += " - " + dr["CodDependencia"].ToString();
                    }
                    return " Tenga en cuenta que las dependencias " + codigos + " tienen el mismo codigo alterno. ";
                }
                else
                    return String.Empty;
            }
            else
                return String.Empty;
        }
        /// <summary>
        /// First copies the moved dependency under codPadre with the new code and deactivates the
        /// old one. Then each listed dependency is recreated under the new code with the next free
        /// sequence code and deactivated. The tree length is computed once from the new code and
        /// its level, and the same value is used for every dependency.
        /// </summary>
        public void MoverSedeDeEstablecimiento(string codDependenciaNuevo, string codPadre, string codDependencia)
        {
            bdIntegracionDUE.CrearNuevasDependencias(codDependenciaNuevo, codPadre, codDependencia, Fecha);

            this.ActualizarEstado(codDependencia, "N", this.Fecha, System.DBNull.Value);

            DataTable dtDependencias = bdIntegracionDUE.ObtenerDependenciasACambiarEstado(codDependencia);
            if (dtDependencias != null)
            {
                String codEstructura = this.ObtenerCodEstructura();
                Decimal codigoNivel = ObtenerNivelPorCodDependencia(codDependenciaNuevo);

                ClasesGeneralesBD oClasesGenerales = new ClasesGeneralesBD(Motor);

                Decimal longArbol = Decimal.Parse(oClasesGenerales.CalculaLongArbolFormato(Decimal.Parse(oClasesGenerales.CalculaCodArbolFormato(codDependenciaNuevo, codigoNivel)), codigoNivel));
                
                for (int i = 0; i < dtDependencias.Rows.Count; i++)
                {
                    DataRow dr = dtDependencias.Rows[i];

                    // Requested inside the loop, after the previous dependency was created, so
                    // each dependency gets its own code.
                    String codSecuencia = this.ObtenerSecuenciaPorEstablecimiento(codDependenciaNuevo, longArbol);

                    bdIntegracionDUE.CrearNuevasDependencias(codSecuencia, codDependenciaNuevo, dr["CodDependencia"].ToString(), Fecha);
                    this.ActualizarEstado(dr["CodDependencia"].ToString(), "N", this.Fecha, System.DBNull.Value);
                }
            }
            
        }
        public String ObtenerCodDependencia(string codDependencia, Decimal codDependenciaTipo)
        {
            return bdIntegracionDUE.ObtenerCodDependencia(codDependencia, codDependenciaTipo);
        }
        public String ObtenerCodDependenciaTipo(decimal opciones)
        {
            return bdIntegracionDUE.ObtenerCodDependenciaTipo(opciones);
        }
        public String ObtenerCodEstructura()
        {
            return bdIntegracionDUE.ObtenerCodEstructura();
        }
        public decimal ObtenerCodTransaccionPrimeraPeticion()
        {
            return bdIntegracionDUE.ObtenerCodTransaccionPrimeraPeticion();
        }
        public decimal ObtenerCodTransaccionUltimaPeticionProcesada()
        {
            return bdIntegracionDUE.ObtenerCodTransaccionUltimaPeticionProcesada();
        }
        public decimal ObtenerCodTransaccionSiguientePeticionAProcesar()
        {
            return bdIntegracionDUE.ObtenerCodTransaccionSiguientePeticionAProcesar();
        }
        public decimal ObtenerCodTransaccionUltimaPeticion()
        {
            return bdIntegracionDUE.ObtenerCodTransaccionUltimaPeticion();
        }
        public String ObtenerEstablecimientoPorId(int codEstablecimiento)
        {
            return bdIntegracionDUE.ObtenerEstablecimientoPorId(codEstablecimiento);
        }
        public String ObtenerNombreEstructura(string codDependencia)
        {
            return bdIntegracionDUE.ObtenerNombreEstructura(codDependencia);
        }
        public Decimal ObtenerNivelPorCodDependencia(String codDependencia)
        {
            return bdIntegracionDUE.ObtenerNivelPorCodDependencia(codDependencia);
        }
        /// <summary>
        /// Takes the highest existing code under the given prefix, removes the prefix, adds 1, and
        /// adds a single "0" when the number has fewer digits than longitudArbol. For example, with
        /// prefix "0105", highest "010503" and length 2: "03" becomes 3, then 4, then "010504". The
        /// loop keeps incrementing while that code already exists. A remainder that is not numeric
        /// restarts the count at 1.
        /// </summary>
        public string ObtenerSecuenciaPorEstablecimiento(String codDependencia, Decimal longitudArbol)
        {
            String codDependenciaMaxEnArbol = bdIntegracionDUE.ObtenerCodDependenciaPorEstablecimiento(codDependencia);
            Decimal codDependenciaConcatenado = Validar.EsNumero(codDependenciaMaxEnArbol.Replace(codDependencia, "")) ? Decimal.Parse(codDependenciaMaxEnArbol.Replace(codDependencia, "")) : 0;

            codDependenciaConcatenado += 1;
            String secuencia = (codDependenciaConcatenado.ToString().Length >= longitudArbol ? "" : "0");
            String codDependenciaNuevo = codDependencia + secuencia + codDependenciaConcatenado.ToString();

            while (bdIntegracionDUE.ExisteCodDependenciaPorDependencia(codDependenciaNuevo))
            {
                codDependenciaConcatenado += 1;
                secuencia = (codDependenciaConcatenado.ToString().Length >= longitudArbol ? "" : "0");
                codDependenciaNuevo = codDependencia + secuencia + codDependenciaConcatenado.ToString();
            }

            return codDependenciaNuevo;
        }
        public String ObtenerSedePorId(int codSede)
        {
            return bdIntegracionDUE.ObtenerSedePorId(codSede);
        }
        /// <summary>
        /// Copies the first row into the properties, turning DBNull into 0, "" or
        /// DateTime.MinValue; an empty table leaves every property as it was.
        /// </summary>
        public void ObtenerTransaccionActual(decimal codTransaccion)
        {
            DataTable dtTransaccion = bdIntegracionDUE.ObtenerTransaccionActual(codTransaccion);

            if (dtTransaccion.Rows.Count > 0)
            {
                DataRow dr = dtTransaccion.Rows[0];

                CodTransaccion = dr["CodTransaccion"] != System.DBNull.Value ? Decimal.Parse(dr["CodTransaccion"].ToString()) : 0;
                AtributoModificado = dr["AtributoModificado"] != System.DBNull.Value ? dr["AtributoModificado"].ToString() : "";
                TipoObjetoModificado = dr["TipoObjetoModificado"] != System.DBNull.Value ? dr["TipoObjetoModificado"].ToString() : "";
                CodError = dr["CodError"] != System.DBNull.Value ? dr["CodError"].ToString() : "";
                Establecimiento = dr["Establecimiento"] != System.DBNull.Value ? Decimal.Parse(dr["Establecimiento"].ToString()) : 0 ;
                Fecha = dr["Fecha"] != System.DBNull.Value ? DateTime.Parse(dr["Fecha"].ToString()) : DateTime.MinValue;
                MensajeError = dr["MensajeError"] != System.DBNull.Value ? dr["MensajeError"].ToString() : "";
                CodObjeto = dr["CodObjeto"] != System.DBNull.Value ? Decimal.Parse(dr["CodObjeto"].ToString()) : 0;
                Operacion = dr["Operacion"] != System.DBNull.Value ? dr["Operacion"].ToString() : "";
                Origen = dr["Origen"] != System.DBNull.Value ? dr["Origen"].ToString() : "";
                ValorAnterior = dr["ValorAnterior"] != System.DBNull.Value ? dr["ValorAnterior"].ToString() : "";
                CodValor = dr["CodValor"] != System.DBNull.Value ? Decimal.Parse(dr["CodValor"].ToString()) : 0;
                ValorNuevo = dr["ValorNuevo"] != System.DBNull.Value ? dr["ValorNuevo"].ToString() : "";
                Estado = dr["Estado"] != System.DBNull.Value ? dr["Estado"].ToString() : "";
                DescripcionPadre = dr["DescripcionPadre"] != System.DBNull.Value ? dr["DescripcionPadre"].ToString() : "";
                Dependencia = dr["Dependencia"] != System.DBNull.Value ? dr["Dependencia"].ToString() : "";
                CodAlterno = dr["CodAlterno"] != System.DBNull.Value ? dr["CodAlterno"].ToString() : "";

            }


        }
        /// <summary>
        /// Returns the raw response text so the caller can look for the confirmation tag; code 0
        /// returns a fixed message without calling the data layer.
        /// </summary>
        public String ValidaConexionConfirmandoTransaccion(Int64 codTransaccion, Boolean confirmacion)
        {
            if (codTransaccion != 0)
                return bdIntegracionDUE.ConfirmarTransaccion(codTransaccion, confirmacion);
            else
                return "Codigo de transaccion no valido";
        }
        /// <summary>
        /// Returns the text between the first opening tag and the first closing tag with that name.
        /// For example, "&lt;id&gt;42&lt;/id&gt;" with "id" gives start 0, tag length 4 and field
        /// length 2, which yields "42". The name plus 2 covers "&lt;" and "&gt;". Tags with
        /// attributes or a namespace prefix do not match.
        /// </summary>
        public string ValorWSDUE(string RespuestaCatch, string sCampoBuscar)
        {
            string resultado = "";
            int InicioCampo = RespuestaCatch.IndexOf("<" + sCampoBuscar + ">");
            int FinCampo = RespuestaCatch.IndexOf("</" + sCampoBuscar + ">");
            int largoEtiq = sCampoBuscar.Length + 2;
            int finEtiqIni = InicioCampo + largoEtiq;
            int largoCampo = FinCampo - finEtiqIni;

            // When a tag is missing, IndexOf gives -1 and the resulting negative or out-of-range
            // arguments make Substring throw; the catch turns that into an empty string.
            try
            {
                resultado = RespuestaCatch.Substring(finEtiqIni, largoCampo);
            }
            catch
            {
                resultado = "";
            }
            return resultado;
        }
        
    }
}
