/*
 * Imports vacation-entitlement lines from a delimited record. Procesar deserializes the request,
 * splits the record by the separator, converts each field against the XML column structure and
 * passes the first nine values to procesarLineaVacacionesDerecho. That method validates the
 * employee, the employee's current vinculacion and the optional administrative act. It then loads
 * the vinculacion's available vacation periods, spreads the requested days over them to fix start,
 * end and return dates, and inserts taken-vacation records grouped by enjoyment type. The two
 * parameter classes only carry values in public fields. Per-line results pass between steps in
 * instance fields, so an instance handles one line at a time.
 */
#region

using System;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.PP.BD;
using ClasesGeneralesBD = EvbeLio.PP.BD.ClasesGeneralesBD;

#endregion

namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// Carries a collective-vacation code, an employee, a state and an optional case string as
    /// public fields; the parameterless constructor leaves them at their defaults (0 and null).
    /// </summary>
    public class ParamVacacionesColectivas
    {
        /// <summary>
        /// CodVacacionesColectivas
        /// </summary>
        public decimal CodVacacionesColectivas;
        public object CodEmpleado;
        public object Estado;

        // CASO (Proceso Importacion Masiva)        
        public string sCaso;

        /// <summary>
        /// Constructor
        /// </summary>
        public ParamVacacionesColectivas()
        {
        }

        /// <summary>
        /// inicializa las propiedades de la clase
        /// </summary>
        public ParamVacacionesColectivas(decimal CodVacacionesColectivas, object CodEmpleado, object Estado, string sCaso = null)
        {
            // Each constructor argument is copied to the field of the same name; sCaso is null
            // when omitted.
            this.CodVacacionesColectivas = CodVacacionesColectivas;
            this.CodEmpleado = CodEmpleado;
            this.Estado = Estado;
            this.sCaso = sCaso;
        }
    };    

    /// <summary>
    /// Carries only the collective-vacation code and the optional case string, set the same way as
    /// in ParamVacacionesColectivas.
    /// </summary>
    public class ParamVacacionesReversar
    {
        /// <summary>
        /// CodVacacionesColectivas
        /// </summary>
        public decimal CodVacacionesColectivas;
        // CASO (Proceso Importacion Masiva)        
        public string sCaso;

        /// <summary>
        /// Constructor
        /// </summary>
        public ParamVacacionesReversar()
        {
        }

        /// <summary>
        /// inicializa las propiedades de la clase
        /// </summary>
        public ParamVacacionesReversar(decimal CodVacacionesColectivas, string sCaso = null)
        {
            this.CodVacacionesColectivas = CodVacacionesColectivas;
            this.sCaso = sCaso;
        }
    }

    /// <summary>
    /// Each Procesar call handles one delimited line, and the fields below hold that line's values
    /// until the next call overwrites them.
    /// </summary>
    public class VacacionesDerechoPrc : BasePrc, IArchivoImportacion
    {
        #region "Variables"
        /// <summary>
        /// Converts each raw column string to the type its XML structure declares.
        /// </summary>
        private Validar Herramientas;
        private decimal dCodEmpleado;
        /// <summary>
        /// Requested days parsed from the line; the insertion step lowers it by the days of each
        /// group it inserts, so the final insertion sees only what is left.
        /// </summary>
        private decimal dDiasTiempo;
        /// <summary>
        /// Highest current vinculacion of the employee; it is checked for being active before any
        /// periods are loaded.
        /// </summary>
        private decimal dNumVinculacion;
        private DateTime dtFechaLiquidacion;
        /// <summary>
        /// Start of the next period while dates are spread; it advances after each allocated row so
        /// that periods follow one another.
        /// </summary>
        private DateTime dtFechaIni;
        /// <summary>
        /// End of the last allocated period; it is set back to the line's start date when there is
        /// no interruption and IncrementarVacaciones is "N".
        /// </summary>
        private DateTime dtFechaFin;
        /// <summary>
        /// Return date for the final insertion; it is assigned only in the "S" or "N" branches of
        /// the return-date step and is not reset between lines.
        /// </summary>
        private DateTime dtFechaRetorno;
        /// <summary>
        /// Reset to "D" for each line; it holds a row's DiasTipo while dates are spread and the
        /// letter of the enjoyment type during insertion.
        /// </summary>
        private string sDiasTipo = "D";
        private int iCodCalendario;
        /// <summary>
        /// The optional administrative-act values stay DBNull.Value unless the line supplies a
        /// non-blank value, and they are reset at the start of each line.
        /// </summary>
        private object oCodActoAdministrativo = DBNull.Value;
        private object oActoAdministrativoFecha = DBNull.Value;
        private object oActoAdministrativoNumero = DBNull.Value;        
        #endregion

        #region "Inicializar"
        /// <summary>
        /// Constructor
        /// </summary>
        public VacacionesDerechoPrc(Motor MotorBD) : base(MotorBD)
        {
            Motor = MotorBD;
            Herramientas = new Validar();
        }
        #endregion

        #region "NuevoRegistro"
        /// <summary>
        /// Nuevo: Realiza un Proceso de Importacion
        /// </summary>
        public void Procesar(string ParamXML, bool FlagTransaccion)
        {
            var iNumeroColumnas = 0;

            var oParam = (ParamProcesar)EVROLIN.HG.Comun.Xml.Deserializar(typeof(ParamProcesar), ParamXML);

            // char.Parse requires Separador to be exactly one character; otherwise a
            // FormatException is thrown before any other validation.
            var sValor = oParam.Registro.Split(char.Parse(oParam.Separador));

            var oRegistro = new object[sValor.Length];

            // -- Comprobar que la lectura fue exitosa --           
            iNumeroColumnas = sValor.GetUpperBound(0);

            // GetUpperBound(0) is Length - 1, so 0 means the separator was not found and the line
            // held a single field; for example "123" splits into one element and is rejected.
            if (iNumeroColumnas == 0)
            {
                throw new ApplicationException("Al parecer no tiene la estructura  correcta o Separador Incorrecto");
            }

            var xdDatos = new XmlDocument();
            xdDatos.LoadXml(oParam.EstructuraXML);
            // Only the first Estructura element is read; its Columna children define the expected
            // order and count of the fields.
            var xmlNodoBase = xdDatos.GetElementsByTagName("Estructura")[0];
            var xmlNodos = xmlNodoBase.SelectNodes("Columna");
            var sEmpleado = "";


            // Validar las Columnas //
            if (sValor.Length != xmlNodos.Count)
            {
                // Every field must map to exactly one Columna; for example, 9 columns in the
                // structure and 8 fields in the line throws here.
                throw new ApplicationException(string.Format("Numero de Campos Requeridos'{0}' Numero de Campos del Registro '{1}'",
                                                             xmlNodos.Count, sValor.Length));
            }


            // Only action "I" does any work; "U", "D" and "E" are accepted and do nothing.
            switch (oParam.Accion)
            {
                case "I":
                    // The insert runs only when the IGNORA_PRIMERA_LINEA bit is set in Opciones;
                    // without it an "I" line passes through with no effect.
                    if ((oParam.Opciones & (int)OpcionProceso.IGNORA_PRIMERA_LINEA) == (int)OpcionProceso.IGNORA_PRIMERA_LINEA)
                    {
                        iNumeroColumnas = 0;

                        for (; iNumeroColumnas < sValor.Length; iNumeroColumnas++)
                        {
                            var xmlNodo = xmlNodoBase.SelectNodes("Columna")[iNumeroColumnas];
                            var sColumna = xmlNodo.Attributes["name"].InnerText;

                            // sEmpleado stays empty until the CODEMPLEADO column is reached, so
                            // columns before it are converted with an empty employee value.
                            if (sColumna == "CODEMPLEADO")
                                sEmpleado = sValor[iNumeroColumnas].ToString();

                            // -- Validar que el tipo de dato coincida con el campo en registro --
                            oRegistro[iNumeroColumnas] =
                                Herramientas.ValidarxEstrucXML2(oParam.EstructuraXML, iNumeroColumnas,
                                                                sValor[iNumeroColumnas].ToString(), sEmpleado);
                        }

                        // Values are passed by position: the first nine columns must be employee,
                        // liquidation date, start date, act code, act date, act number, enjoyment
                        // type, days and the unlink flag. With fewer than nine, the indexing
                        // raises IndexOutOfRangeException.
                        procesarLineaVacacionesDerecho(oRegistro[0], oRegistro[1], oRegistro[2], oRegistro[3], oRegistro[4],
                                                           oRegistro[5], oRegistro[6], oRegistro[7], oRegistro[8], oParam.Separador);
                    }
                    break;
                case "U":
                    break;
                case "D":
                    break;
                //Evento Empleado

                case "E":                    

                    break;
            }
        }

        #region "ProcesarLineaVacacionesDerecho"
        /// <summary>
        /// Validates one converted line and records its vacations in two passes over the available
        /// periods. The first pass spreads the requested days to fix dates; the second loads those
        /// periods into VacacionesTomadas2Prc and inserts them grouped by enjoyment type.
        /// </summary>
        private void procesarLineaVacacionesDerecho(object CodEmpleado, object FechaLiquidacion, object FechaIni, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, object TipoDisfrute, object DiasTiempo, object oDesligar, string Separador)
        {
            try
            {
                using (var oVinculacionDetBD = new VinculacionDetBD(Motor)) //Se usa para que BDLinQ conozca la bd a conectarse
                {
                    #region "Validaciones"
                    // Line-level state is reset so that values from a previous line do not carry
                    // into this one.
                    sDiasTipo = "D";
                    oCodActoAdministrativo = DBNull.Value;
                    oActoAdministrativoFecha = DBNull.Value;
                    oActoAdministrativoNumero = DBNull.Value;

                    if (CodEmpleado.ToString() == string.Empty || CodEmpleado == DBNull.Value)
                        throw new ApplicationException("El codigo de Empleado no es valido.");

                    // A failed decimal.Parse raises FormatException, not ApplicationException, so
                    // it escapes the catch below without the employee prefix.
                    dCodEmpleado = decimal.Parse(CodEmpleado.ToString());

                    if (FechaLiquidacion.ToString() == string.Empty || FechaLiquidacion == DBNull.Value)
                        throw new ApplicationException("Fecha Liquidacion invalida, FechaLiq='" + FechaLiquidacion + "'");
                    
                    // The direct cast requires the converter to have produced a boxed DateTime;
                    // any other type raises InvalidCastException.
                    dtFechaLiquidacion = (DateTime)FechaLiquidacion;

                    if (FechaIni.ToString() == string.Empty || FechaIni == DBNull.Value)
                        throw new ApplicationException("La fecha inicial no es Valida, FechaInicial='" + FechaIni + "'");

                    dtFechaIni = (DateTime)FechaIni;
                    // Null or blank optional act values keep the DBNull.Value defaults, so they
                    // reach the insertion as database nulls.
                    if (CodActoAdministrativo != null && !String.IsNullOrWhiteSpace(CodActoAdministrativo.ToString()))
                        oCodActoAdministrativo = CodActoAdministrativo.ToString();
                    if (ActoAdministrativoFecha != null && !String.IsNullOrWhiteSpace(ActoAdministrativoFecha.ToString()))
                        oActoAdministrativoFecha = (DateTime)ActoAdministrativoFecha;
                    if (ActoAdministrativoNumero != null && !String.IsNullOrWhiteSpace(ActoAdministrativoNumero.ToString())) 
                        oActoAdministrativoNumero = ActoAdministrativoNumero;

                    if (TipoDisfrute.ToString() == string.Empty || TipoDisfrute == DBNull.Value)
                        throw new ApplicationException("Tipo Disfrute no puede ser nulo");
                    
                    if (DiasTiempo.ToString() == string.Empty || DiasTiempo == DBNull.Value)
                        throw new ApplicationException("El valor de días no puede ser nulo.");                    

                    dDiasTiempo = decimal.Parse(DiasTiempo.ToString());

                    // Zero or negative day counts are rejected, for example "0" or "-3".
                    if (dDiasTiempo <= 0)
                        throw new ApplicationException("El valor de días debe ser mayor a cero (0).");
                    #endregion
                    using (ClasesGeneralesBD oClasesGeneralesBD = new ClasesGeneralesBD(Motor))
                    {
                        // The checks run in this order: the employee exists, its highest current
                        // vinculacion is active, and that vinculacion exists.
                        if (!oClasesGeneralesBD.ValidarEmpleado(dCodEmpleado))
                            throw new ApplicationException("El codigo del Empleado no existe.");

                        using (var fVinculacionBd = new VinculacionBD(Motor))
                        {
                            dNumVinculacion = fVinculacionBd.ObtieneMaximaVinculacionActual(dCodEmpleado);

                            if (!fVinculacionBd.EsVinculacionActiva(dNumVinculacion))
                                throw new ApplicationException("No existe Vinculacion activa.");
                        }

                        if (!oClasesGeneralesBD.ValidarVinculacion(dNumVinculacion))
                            throw new ApplicationException("La Vinculacion no existe.");
                    }

                    using (var oVacacionesTomadas2BD = new VacacionesTomadas2BD(Motor))
                    {
                        // The act code is checked only when one was supplied, and it must parse as
                        // a decimal.
                        if (oCodActoAdministrativo != DBNull.Value && !oVacacionesTomadas2BD.ValidarCodActoAdministrativo(decimal.Parse(oCodActoAdministrativo.ToString())))
                            throw new ApplicationException("El tipo de acto administrativo no existe.");

                        using (var oVacacionesTomadas2Prc = new VacacionesTomadas2Prc(Motor))
                        {
                            // sDiasTipo was reset to "D" above, so the periods are always loaded
                            // here.
                            if(sDiasTipo == "D")
                                oVacacionesTomadas2BD.CargarVacacionesAplazadasyPorDerecho(dNumVinculacion, true);

                            VacacionesTomadas2Ds.VacacionesDerechoDataTable dtVacaciones =
                                (VacacionesTomadas2Ds.VacacionesDerechoDataTable)oVacacionesTomadas2BD.DataSourceVacacionesDerecho;

                            if (dtVacaciones.Rows.Count <= 0)
                                throw new ApplicationException(
                                    "La vinculacion seleccionada no tiene ningun periodo de vacaciones que pueda tomar.");

                            decimal dDiasSolicitados = dDiasTiempo;
                            decimal iDiasPeriodo = 0;

                            iCodCalendario = oVacacionesTomadas2Prc.ObtenerCodCalendario(dNumVinculacion);

                            // dtFechaFin starts at the start date so that it has a value even when
                            // no row gets allocated.
                            dtFechaFin = dtFechaIni;
                            bool bInterrupcion = false;
                            int iPeriodosTomados;

                            #region "Insertar VacacionesDetalle"
                            // Rows are walked from last to first; each allocated row gets
                            // consecutive dates beginning at the line's start date.
                            for (int iFila = dtVacaciones.Rows.Count - 1; iFila >= 0; iFila--)
                            {
                                VacacionesTomadas2Ds.VacacionesDerechoRow dRow =
                                    (VacacionesTomadas2Ds.VacacionesDerechoRow)dtVacaciones.Rows[iFila];
                                sDiasTipo = (string)dRow.DiasTipo;
                                if (dDiasSolicitados > 0)
                                {
                                    // Example: 20 days requested over rows of 15 and then 10 days
                                    // takes 15 (5 left), then takes 5 and sets the remainder to 5
                                    // - 10 = -5, which stops further allocation. A request of 30
                                    // would leave 5 and raise the excess error.
                                    if (dDiasSolicitados > dRow.Dias)
                                    {
                                        iDiasPeriodo = dRow.Dias;
                                        dDiasSolicitados -= iDiasPeriodo;
                                    }
                                    else
                                    {
                                        iDiasPeriodo = dDiasSolicitados;
                                        // A non-positive remainder ends allocation; when the
                                        // request equals the row's days, the remainder becomes
                                        // exactly 0.
                                        dDiasSolicitados = iDiasPeriodo - dRow.Dias;
                                    }

                                    // Type "T" marks an interruption and "D" clears it; any other
                                    // value keeps the previous flag.
                                    if (!TipoDisfrute.Equals(string.Empty) && TipoDisfrute.Equals("T"))
                                        bInterrupcion = true;
                                    else if (!TipoDisfrute.Equals(string.Empty) && TipoDisfrute.Equals("D"))
                                        bInterrupcion = false;

                                    // The period end depends on the row's day type. "C" counts
                                    // calendar days inclusively (start plus days - 1, so 10 days
                                    // from the 1st ends on the 10th). "D" uses Fecha.SumaDias30,
                                    // and any other type counts working days on the vinculacion's
                                    // calendar.
                                    if (sDiasTipo == "C")
                                        dtFechaFin = dtFechaIni.AddDays((double) (iDiasPeriodo - 1));
                                    else if (sDiasTipo == "D")
                                        dtFechaFin = Fecha.SumaDias30(dtFechaIni, (int) iDiasPeriodo);
                                    else
                                        dtFechaFin = oVacacionesTomadas2Prc.SumaDiasHabiles(iCodCalendario,dtFechaIni, iDiasPeriodo);

                                    // The computed dates are written back into the table row so
                                    // that the second pass can read them.
                                    dtVacaciones[iFila].FechaIni = dtFechaIni;
                                    dtVacaciones[iFila].FechaFin = dtFechaFin;                                    
                                    // The next period starts right after this one, using the same
                                    // counting rule that produced its end.
                                    if (sDiasTipo == "C")
                                        dtFechaIni = dtFechaFin.AddDays(1);
                                    else if (sDiasTipo == "D")
                                        dtFechaIni = Fecha.SiguienteDiaMeses30(dtFechaFin);
                                    else
                                        dtFechaIni = oVacacionesTomadas2Prc.FechaHabilSiguiente(iCodCalendario, dtFechaFin);
                                }
                            }
                            // A positive remainder means all periods together hold fewer days than
                            // requested.
                            if (dDiasSolicitados > 0)
                                throw new ApplicationException("Excede los dias permitidos de vacaciones.");

                            // With an interruption, or with IncrementarVacaciones set to "S", the
                            // return date is the working day after the last end. Otherwise, when
                            // the setting is "N", the end and the return both fall back to the
                            // line's original start date. With any other setting, dtFechaRetorno
                            // is not assigned here.
                            if (bInterrupcion || Motor.LeerConfiguracion((int) OpParametros.IncrementarVacaciones, "N") == "S")
                                dtFechaRetorno = oVacacionesTomadas2Prc.FechaHabilSiguiente(iCodCalendario, dtFechaFin);
                            else if (!bInterrupcion)
                            {
                                if (Motor.LeerConfiguracion((int) OpParametros.IncrementarVacaciones, "N") == "N")
                                {
                                    dtFechaFin = (DateTime)FechaIni;
                                    dtFechaRetorno = dtFechaFin;
                                }
                            }
                            else
                                dtFechaRetorno = dtFechaFin;
                            #endregion

                            #region "Insertar VacacionesDerecho - VacacionesTomadas"

                            // The second pass starts again from the full request and the default
                            // type letter.
                            dDiasSolicitados = dDiasTiempo;
                            iPeriodosTomados = 0;
                            sDiasTipo = "D";

                            using (var oVacacionesTomadas = new VacacionesTomadas2Prc(Motor))
                            {
                                bool bEsPrimerRegistro = true;                                
                                string sTipoDisfrute=string.Empty;
                                // These locals shadow the fields of the same name inside this
                                // block, which is why the final insertion uses this.dtFechaFin to
                                // reach the field.
                                DateTime dtFechaIni = new DateTime();
                                DateTime dtFechaFin = new DateTime();

                                for (int iFila = dtVacaciones.Rows.Count - 1; iFila >= 0; iFila--)
                                {
                                    VacacionesTomadas2Ds.VacacionesDerechoRow drVacaciones =
                                        (VacacionesTomadas2Ds.VacacionesDerechoRow)dtVacaciones.Rows[iFila];

                                    // A change of enjoyment type between consecutive rows closes
                                    // the group built so far. The test runs for every row, even
                                    // after the requested days are used up, so pending periods are
                                    // inserted at the next type change.
                                    if (!bEsPrimerRegistro && sTipoDisfrute != drVacaciones.TipoDisfrute.ToUpper())
                                    {
                                        #region "IGUALA A SQL SP_PR_CL_VACACIONES_CASO_DERECHO_S"
                                        #region "INSERTAR VACACIONES TOMADAS"
                                        if (iPeriodosTomados > 0)
                                        {
                                            DateTime CalculoFechaRetorno = new DateTime();
                                            // The group's return date follows the same rule as the
                                            // line-level one, but it uses the group's last loaded
                                            // dates.
                                            if (bInterrupcion || Motor.LeerConfiguracion((int)OpParametros.IncrementarVacaciones, "N") == "S")
                                                CalculoFechaRetorno = oVacacionesTomadas.FechaHabilSiguiente(iCodCalendario, dtFechaFin);
                                            else if (!bInterrupcion)
                                            {
                                                if (Motor.LeerConfiguracion((int)OpParametros.IncrementarVacaciones, "N") == "N")
                                                {
                                                    dtFechaFin = dtFechaIni;
                                                    CalculoFechaRetorno = dtFechaFin;
                                                }
                                            }
                                            else
                                                CalculoFechaRetorno = dtFechaFin;

                                            using (var oVacacionesPrc = new VacacionesColectivasPrc(Motor))
                                            {
                                                // Entitlement periods are computed from the group's
                                                // start date and the days of the last row loaded
                                                // into the group.
                                                oVacacionesTomadas.PeriodosDerecho = oVacacionesPrc.ProcesarVacacionesDerecho(dNumVinculacion, dtFechaIni, iDiasPeriodo);
                                            }

                                            oVacacionesTomadas.PeriodosTomados = iPeriodosTomados;
                                            // The group is inserted with the previous row's type
                                            // letter, because sDiasTipo is updated only after this
                                            // block.
                                            oVacacionesTomadas.EjecutarInsercion(
                                                dNumVinculacion, dtFechaIni, dtFechaFin, CalculoFechaRetorno, dtFechaLiquidacion,
                                                sDiasTipo, oCodActoAdministrativo, oActoAdministrativoFecha, oActoAdministrativoNumero, oDesligar, null, null
                                            );

                                            // After insertion the counter and loaded periods are
                                            // cleared, the next insertion starts from this group's
                                            // return date, and dDiasTiempo drops by the last row's
                                            // days.
                                            iPeriodosTomados = 0;
                                            FechaIni = CalculoFechaRetorno;
                                            oVacacionesTomadas.LimpiarVacaciones();
                                            dDiasTiempo -= iDiasPeriodo;
                                        }
                                        #endregion

                                        #endregion
                                    }
                                    //Conversion de tipo disfrute a letra I, T o D
                                    if (string.Compare("INTERRUPCIÓN", drVacaciones.TipoDisfrute.ToUpper(), true) == 0)
                                        sDiasTipo = "I";
                                    else if (string.Compare("APLAZAMIENTO", drVacaciones.TipoDisfrute.ToUpper(), true) == 0)
                                        sDiasTipo = "T";
                                    else if (string.Compare("DERECHO", drVacaciones.TipoDisfrute.ToUpper(), true) == 0)
                                        sDiasTipo = "D";

                                    // Allocation mirrors the first pass, but it reads the dates
                                    // stored there and sets the remainder to 0 once the request
                                    // fits in a row.
                                    if (dDiasSolicitados > 0)
                                    {
                                        dtFechaIni = drVacaciones.FechaIni;
                                        dtFechaFin = drVacaciones.FechaFin;

                                        if (dDiasSolicitados > drVacaciones.Dias)
                                        {
                                            iDiasPeriodo = drVacaciones.Dias;
                                            dDiasSolicitados -= iDiasPeriodo;
                                        }
                                        else
                                        {
                                            iDiasPeriodo = dDiasSolicitados;
                                            dDiasSolicitados = 0;
                                        }

                                        // Each allocated row is queued with the line's own
                                        // TipoDisfrute text and counted toward PeriodosTomados.
                                        oVacacionesTomadas.CargarVacaciones(drVacaciones.Periodo, dtFechaIni, dtFechaFin, iDiasPeriodo, TipoDisfrute.ToString(), 0);
                                        iPeriodosTomados = iPeriodosTomados + 1;
                                    }

                                    // The row's type is kept for the change test on the next row.
                                    sTipoDisfrute = drVacaciones.TipoDisfrute.ToUpper();
                                    bEsPrimerRegistro = false;
                                }

                                // Periods still queued are inserted from FechaIni, which is either
                                // the line's start date or the return date of the last inserted
                                // group. The end and return dates come from the fields set in the
                                // first pass.
                                if (iPeriodosTomados > 0)
                                {
                                    #region "INSERTAR VACACIONES TOMADAS"
                                    using (var oVacacionesPrc = new VacacionesColectivasPrc(Motor))
                                    {
                                        oVacacionesTomadas.PeriodosDerecho = oVacacionesPrc.ProcesarVacacionesDerecho(dNumVinculacion, (DateTime)FechaIni, dDiasTiempo);
                                    }

                                    oVacacionesTomadas.PeriodosTomados = iPeriodosTomados;
                                    oVacacionesTomadas.EjecutarInsercion(
                                        dNumVinculacion, (DateTime)FechaIni, this.dtFechaFin, dtFechaRetorno, dtFechaLiquidacion,
                                        sDiasTipo, oCodActoAdministrativo, oActoAdministrativoFecha, oActoAdministrativoNumero, oDesligar, null, null
                                    );
                                    #endregion
                                }
                            }
                            #endregion
                        }
                    }
                }
            }
            catch (ApplicationException a)
            {
                // Only ApplicationException is wrapped, adding the employee code and the
                // separator; other exceptions propagate unchanged. For example, code 123 and
                // separator ";" produce "CodEmpleado: 123; " followed by the message.
                throw new ApplicationException("CodEmpleado: " + CodEmpleado + Separador + " " + a.Message);
            }
        }
        #endregion

        #endregion
    }
}
