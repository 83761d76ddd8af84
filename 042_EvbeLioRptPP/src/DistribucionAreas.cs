/*
 * Splits every liquidated payroll item of one nomina across organizational areas and stores the
 * pieces in DISTRIBUCIONAREA_TCL. Inicializar stores the request XML, request code and flags.
 * Ejecutar then reads the nomina code from the first XML parameter, checks that the nomina is in
 * state P, deletes the nomina's earlier rows and walks each distinct vinculation and detail
 * liquidated in it. For each pair, the Obtener queries load its secondary-area percentages,
 * liquidated items, contribution-base items and occasional novelties with areas. Each item is
 * split into novelty rows and area rows, equal rows are summed, and the sums are inserted through
 * the command prepared in IniciarObjetos. Item-level ApplicationException messages and insert
 * failures are written to a text file, and the request state is updated through PeticionBD as the
 * run goes.
 */
using System;
using System.Data;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Collections.Generic;
using EVROLIN.HG.Proceso;
using System.Linq;
using System.Data.Common;

using static EVROLIN.HG.Comun.Util;

namespace EvbeLio.Rpt.PP
{
    /// <summary>
    /// Keeps the prepared commands, the request code, the request XML and the flags in fields that
    /// its methods share, so Inicializar and Ejecutar must be called on the same instance, with
    /// Inicializar first.
    /// </summary>
    public class DistribucionAreas : BaseBD, IArchivosPLanos
    {
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Holds the secondary-area rows of the vinculation being processed. Ejecutar replaces it
        /// for every row of the main reader, so after a run it holds only the rows of the last
        /// vinculation read.
        /// </summary>
        private DataTable dtDistribucion = new DataTable();

        /// <summary>
        /// Builds its helpers from the Motor passed to the base class, then calls IniciarObjetos,
        /// so the insert and delete commands already exist when Inicializar and Ejecutar run.
        /// </summary>
        public DistribucionAreas(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);

            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            sNombreClase = this.GetType().Name;

            Util = new UtilRptBD(Motor);
            IniciarObjetos();
        }

        #region >> Atributos <<

        /// <summary>
        /// The connection on which IniciarObjetos creates the two prepared commands. Ejecutar later
        /// assigns a new connection to this field inside its using block, and its finally block
        /// closes whichever connection the field then holds.
        /// </summary>
        private IDbConnection cnBD;

        /// <summary>
        /// Parameterized INSERT into DISTRIBUCIONAREA_TCL. It is built once in IniciarObjetos, and
        /// InsertarDistribucionArea gives it new values for every row.
        /// </summary>
        private IDbCommand dcInsDistribucionAreas;

        /// <summary>
        /// Parameterized DELETE of the rows of one nomina. Ejecutar runs it first, so a repeated
        /// run for the same nomina replaces its rows instead of adding to them.
        /// </summary>
        private IDbCommand dcDelDistribucionAreas;

        /// <summary>
        /// Writes request states and progress messages under CodPeticion. The constructor creates
        /// one, and Inicializar creates a new one.
        /// </summary>
        private PeticionBD bdPeticion;

        private UtilRptBD Util;

        /// <summary>
        /// Request code set by Inicializar. Every state change and the stored error file are filed
        /// under it.
        /// </summary>
        private long CodPeticion;

        private bool bCterEspeciales;

        /// <summary>
        /// Flag from Inicializar that is passed to every file-generation call and to
        /// InsertarArchivoPlano.
        /// </summary>
        private bool bArchivoBase;

        private UtilHG Funcion;

        private string sNombreClase;

        /// <summary>
        /// Request XML stored by Inicializar. ResultadoParametro parses it on every call, so if
        /// Inicializar has not run, LoadXml receives an empty string and throws an XmlException.
        /// </summary>
        private string sParamXML = "";

        #endregion >> Atributos <<

        #region >> Propiedades <<

        #endregion >> Propiedades <<

        #region >> Metodos Constructor <<

        /// <summary>
        /// Creates a connection and two commands on it, then writes their SQL. Each
        /// Motor.CrearParam call returns the placeholder text that is spliced into the SQL, and the
        /// same parameter name is later given a value with Motor.ValorParam.
        /// </summary>
        public void IniciarObjetos()
        {
            //Conexion BD
            cnBD = Motor.CrearConnection();

            //Creación de comandos

            #region >> Comando DistribucionAreas <<

            dcInsDistribucionAreas = Motor.CrearCommand(cnBD);
            dcDelDistribucionAreas = Motor.CrearCommand(cnBD);
            
            // The 25 column names and the 25 placeholders are listed in the same order. The four
            // date columns get an explicit DbType.DateTime, and the other parameters are created
            // without a type.
            dcInsDistribucionAreas.CommandText = " INSERT INTO DISTRIBUCIONAREA_TCL " +
                                                " (CODDISTRIBUCIONAREA, SECUENCIADISTRIBUCION, NUMVINCULACION," +
                                                "  CODCONCEPTO, FECHA, CODPROCEDENCIA, CODNOMINA, CODEMPLEADO," +
                                                "  VINCULACIONDET, CLASECONCEPTO, TIPOCONCEPTO, CODPROCESO," +
                                                "  VALORDISTRIBUIDO, VALORBASE, PORCENTAJEDISTRIBUCION, FECHANOMINA," +
                                                "  FECHAINI, CODTERCERO, CTADEBITO, CTACREDITO," +
                                                "  CLAVELIQUIDACION, FECHALIQUIDACION, USUARIO, CODAREA, CODESQUEMA) " +
                                                " VALUES (" +
                                                        Motor.CrearParam(dcInsDistribucionAreas, "CodDistribucionArea") + "," +
                                                        Motor.CrearParam(dcInsDistribucionAreas, "SecuenciaDistribucion") + "," +
                                                        Motor.CrearParam(dcInsDistribucionAreas, "NumVinculacion") + "," +
                                                        Motor.CrearParam(dcInsDistribucionAreas, "CodConcepto") + "," +
                                                        Motor.CrearParam(dcInsDistribucionAreas, "Fecha", DbType.DateTime) + "," +
                                                        Motor.CrearParam(dcInsDistribucionAreas, "CodProcedencia") + "," +
                                                        Motor.CrearParam(dcInsDistribucionAreas, "CodNomina") + "," +
                                                        Motor.CrearParam(dcInsDistribucionAreas, "CodEmpleado") + "," +
                                                        Motor.CrearParam(dcInsDistribucionAreas, "VinculacionDet") + "," +
                                                        Motor.CrearParam(dcInsDistribucionAreas, "ClaseConcepto") + "," +
                                                        Motor.CrearParam(dcInsDistribucionAreas, "TipoConcepto") + "," +
                                                        Motor.CrearParam(dcInsDistribucionAreas, "CodProceso") + "," +
                                                        Motor.CrearParam(dcInsDistribucionAreas, "ValorDistribuido") + "," +
                                                        Motor.CrearParam(dcInsDistribucionAreas, "ValorBase") + "," +
                                                        Motor.CrearParam(dcInsDistribucionAreas, "PorcentajeDistribucion") + "," +
                                                        Motor.CrearParam(dcInsDistribucionAreas, "FechaNomina", DbType.DateTime) + "," +
                                                        Motor.CrearParam(dcInsDistribucionAreas, "FechaIni", DbType.DateTime) + "," +
                                                        Motor.CrearParam(dcInsDistribucionAreas, "CodTercero") + "," +
                                                        Motor.CrearParam(dcInsDistribucionAreas, "CtaDebito") + "," +
                                                        Motor.CrearParam(dcInsDistribucionAreas, "CtaCredito") + "," +
                                                        Motor.CrearParam(dcInsDistribucionAreas, "ClaveLiquidacion") + "," +
                                                        Motor.CrearParam(dcInsDistribucionAreas, "FechaLiquidacion", DbType.DateTime) + "," +
                                                        Motor.CrearParam(dcInsDistribucionAreas, "Usuario") + "," +
                                                        Motor.CrearParam(dcInsDistribucionAreas, "CodArea") + "," +
                                                        Motor.CrearParam(dcInsDistribucionAreas, "CodEsquema") + ")";

            // CODNOMINA is the only filter, so the delete removes every distributed row of the
            // nomina, whatever vinculation it belongs to.
            dcDelDistribucionAreas.CommandText = " DELETE FROM DISTRIBUCIONAREA_TCL " +
                                                "  WHERE CODNOMINA = " + Motor.CrearParam(dcDelDistribucionAreas, "CodNomina");
                                                
            #endregion >> Comando DistribucionAreas <<

        }

        #endregion >> Metodos Constructor <<

        #region >> Metodos <<

        #region >> Ejecucion <<

        /// <summary>
        /// Accepts one object so that the run can be started through a delegate of that shape. The
        /// argument is ignored.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Runs the whole distribution for the nomina named in request parameter 0. The state
        /// check, the delete, the per-vinculation split, the grouping, the inserts and the error
        /// file all run in that order inside one try. Any exception other than an item-level
        /// ApplicationException or an insert failure therefore ends the run with the request in
        /// Error state and the exception text as its message.
        /// </summary>
        public void Ejecutar()
        {
            // iFila counts reader rows for the progress messages. SecuenciaDistribucion numbers
            // the inserted rows, but the fourth branch also raises it once for each novelty
            // matched by concept, so the insert numbers do not always start at 1. Example: if
            // three novelty entries matched by concept, the first insert gets 4.
            decimal iFila = 0, iCodigoSecuencia, SecuenciaDistribucion = 0;

            IDbCommand dc;
            IDataReader dr;

            // The nomina code is parameter 0 of the request XML. This line and the sequence read
            // below run before the try, so if either fails the exception leaves Ejecutar and the
            // request is not set to Error.
            string cod_nomina = ResultadoParametro(0).ToString();

            // One sequence value is taken per run and written as CODDISTRIBUCIONAREA on every
            // inserted row. Rows of the same run differ only by SECUENCIADISTRIBUCION.
            iCodigoSecuencia = Convert.ToDecimal(Motor.ValorSecuencia("DISTRIBUCIONAREA_TCL"));
            
            // Raw split rows from all vinculations. Entries that are equal in every field except
            // value and numbering are summed into one row before insertion.
            List<DistribucionArea_MPP> lstDistribucion = new List<DistribucionArea_MPP>();
            // Collects item-level ApplicationException messages and insert failure messages. A
            // non-empty list is written to a text file and gives the "terminated with errors"
            // state.
            List<string> lstDetalleErrores = new List<string>();
            HerramientasReportes prcHerramientas = new HerramientasReportes(Motor);

            try
            {
                string sNomEstado = Util.NominaEstado(cod_nomina);
                // Any state other than P stops the run here with an Error state, before any row is
                // deleted.
                if (sNomEstado != "P")
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, "El proceso de nomina " + cod_nomina + " NO se encuentra en estado P (EN PROCESO)");
                else
                {
                    // The main reader and every command created from this connection use it. The
                    // finally block closes it if it is still open.
                    using (cnBD = Motor.CrearConnection())
                    {
                        // Starts file generation under the DistribucionAreas names in UTF-8 before
                        // any data is read, using the bArchivoBase flag from Inicializar.
                        prcHerramientas.inicializarGeneracionArchivo("DistribucionAreas", "DistribucionAreas", bArchivoBase, Encoding.UTF8);

                        cnBD.Open();

                        // The delete runs before the configuration checks and before the main
                        // reader. If a later step throws, the nomina is left with no distributed
                        // rows.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Borrando Datos para evitar Duplicidad");
                        Motor.ValorParam(dcDelDistribucionAreas, "CodNomina", cod_nomina);
                        Motor.EjecutarNoQuery(dcDelDistribucionAreas);

                        using (dc = Motor.CrearCommand(cnBD))
                        {
                            // Returns one row per distinct vinculation and detail liquidated in
                            // the nomina. Column 0 is the vinculation, column 1 the detail, and
                            // column 3 the detail's area, which later receives the share the
                            // secondary areas do not cover. Columns 2 and 4 are not read.
                            dc.CommandText = @"SELECT DISTINCT LIQ.NUMVINCULACION, LIQ.VINCULACIONDET, LIQ.CODEMPLEADO, VINCDET.CODAREA, VINCDET.CodCentroCostoEncargo
                                                FROM LIQUIDACION_TCL LIQ 
                                                INNER JOIN VINCULACIONDET_TPP VINCDET ON VINCDET.NUMVINCULACION = LIQ.NUMVINCULACION AND VINCDET.VINCULACIONDET = LIQ.VINCULACIONDET
                                                WHERE LIQ.CODNOMINA = " + Motor.CrearParam(dc, "CodNomina");
                            // The nomina code is bound as a parameter here. The delete above got
                            // the same value through its own command.
                            Motor.ValorParam(dc, "CodNomina", cod_nomina);
                            using (dr = dc.ExecuteReader())
                            {
                                // Quotes are removed and the list is split on commas without
                                // trimming. Concept codes in configuration 6472 must therefore be
                                // written without spaces, or Contains will not find them.
                                string codconceptosexcluidos = Motor.LeerConfiguracion(6472, "").Replace("\"", "");
                                string[] excluidos = codconceptosexcluidos.Split(',');
                                string sConceptoHomologoIBC = "";
                                string sConceptoHomologoTradicionalIBC = Motor.LeerConfiguracion(6527, "0");
                                string sConceptoHomologoIBCHorasInt = Motor.LeerConfiguracion(6528, "0");
                                string sConceptoHomologoIBCHorasEx = Motor.LeerConfiguracion(6474, "0");
                                string sConceptoHomologoIBCHorasNoc = Motor.LeerConfiguracion(6496, "0");

                                // Configurations 6528, 6474 and 6496 must each hold a value other
                                // than blank or 0. These ApplicationExceptions are outside the
                                // per-item catch, so the outer catch ends the whole run in Error
                                // state.
                                if (sConceptoHomologoIBCHorasInt.Equals("0") || string.IsNullOrWhiteSpace(sConceptoHomologoIBCHorasInt))
                                    throw new ApplicationException("Parametrización de configuración 6528 incorrecta");

                                if (sConceptoHomologoIBCHorasEx.Equals("0") || string.IsNullOrWhiteSpace(sConceptoHomologoIBCHorasEx))
                                    throw new ApplicationException("Parametrización de configuración 6474 incorrecta");

                                if (sConceptoHomologoIBCHorasNoc.Equals("0") || string.IsNullOrWhiteSpace(sConceptoHomologoIBCHorasNoc))
                                    throw new ApplicationException("Parametrización de configuración 6496 incorrecta");

                                while (dr.Read())
                                {
                                    iFila = iFila + 1;
                                    // Progress is written on the first row and on every hundredth
                                    // row, for example rows 1, 100 and 200, so there is not one
                                    // state update per vinculation.
                                    if (iFila == 1 || iFila % 100 == 0)
                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso distribución Areas - Fila: " + iFila.ToString() + "");

                                    // The vinculation and detail are read as text because the
                                    // Obtener methods bind them as text parameters and the
                                    // DataTable filters splice them into expressions.
                                    string numvinculacion = dr.GetValue(0).ToString();
                                    string vinculaciondet = dr.GetValue(1).ToString();

                                    //Obtener rango de fechas de nomina
                                    object fechaFin = ObtenerFechaFin(cod_nomina);
                                    // The nomina's start and end dates bound the secondary-area
                                    // query. They are read again for each reader row.
                                    object fechaIni = ObtenerFechaInicio(cod_nomina);

                                    // Secondary-area periods of this vinculation that pass the SQL
                                    // pre-filter. The exact test against the liquidation date is
                                    // done in the loop below.
                                    dtDistribucion = ObtenerDatosDistribucionEmpleado(dr.GetValue(0).ToString(), fechaFin, fechaIni);
                                    // Liquidated items of this detail, split one by one in the
                                    // item loop. Its first row also supplies the liquidation date
                                    // used to choose the area periods.
                                    DataTable dtLiquidacionEmpleado = ObtenerDatosLiquidacionEmpleado(numvinculacion, cod_nomina, vinculaciondet);
                                    //Se consulta la liquidación de horas externas, recargos e incapacidades, conceptos configurables en campo
                                    DataTable dtLiquidacionIBC = ObtenerDatosLiquidacionEmpleadoIngresoBaseCotizacion(numvinculacion, cod_nomina, vinculaciondet);
                                    // The liquidation date is FECHA of the first item of this
                                    // detail. If the detail has no item, the date stays
                                    // DateTime.MinValue, and the item loop then has nothing to
                                    // split.
                                    DataRow[] drFilds = dtLiquidacionEmpleado.Select("VINCULACIONDET = " + vinculaciondet);
                                    object fechaliquidacion = DateTime.MinValue;
                                    if (drFilds.Length != 0)
                                        fechaliquidacion = DateTime.Parse(drFilds[0]["FECHA"].ToString());

                                    // Se consulta según las fechas de nomina el porcentaje de distribución de las areas del empleado
                                    VinculacionValorProcentajeDistribucionAreas vinculacion2 = new VinculacionValorProcentajeDistribucionAreas();
                                    // The list starts empty for each vinculation, and
                                    // TotalPorcentajes adds up only the secondary areas that
                                    // apply.
                                    vinculacion2.ValoresDistribucionAreas = new List<ValoresDistribucionAreas>();
                                    // A period with an end date applies when the liquidation date
                                    // lies inside it, both ends included. A period without an end
                                    // date applies from its start onward. Every row that applies
                                    // adds its area and percentage, so two periods of the same
                                    // area both count.
                                    foreach (DataRow row in dtDistribucion.Rows)
                                    {
                                        // FECHAFIN is kept as text so that a database null, which
                                        // DBNull turns into an empty string, marks an open-ended
                                        // period. FECHAINI must always parse as a date.
                                        object fechafin = row["FECHAFIN"].ToString();
                                        object fechaini = DateTime.Parse(row["FECHAINI"].ToString());

                                        // fechas de distribucion areas
                                        if (fechafin.ToString() != "")
                                        {
                                            if (Convert.ToDateTime(fechaliquidacion) >= Convert.ToDateTime(fechaini) && Convert.ToDateTime(fechaliquidacion) <= Convert.ToDateTime(fechafin))
                                            {
                                                vinculacion2.NumVinculacion = decimal.Parse(row["NUMVINCULACION"].ToString());
                                                ValoresDistribucionAreas valores = new ValoresDistribucionAreas { CodArea = row["CODAREA"].ToString(), Porcentaje = decimal.Parse(row["PORCENTAJE"].ToString()) };
                                                vinculacion2.ValoresDistribucionAreas.Add(valores);
                                                vinculacion2.TotalPorcentajes += decimal.Parse(row["PORCENTAJE"].ToString());
                                            }
                                        }
                                        else // si no tiene fecha asignada 
                                        {
                                            if (Convert.ToDateTime(fechaliquidacion) >= Convert.ToDateTime(fechaini))
                                            {
                                                vinculacion2.NumVinculacion = decimal.Parse(row["NUMVINCULACION"].ToString());
                                                ValoresDistribucionAreas valores = new ValoresDistribucionAreas { CodArea = row["CODAREA"].ToString(), Porcentaje = decimal.Parse(row["PORCENTAJE"].ToString()) };
                                                vinculacion2.ValoresDistribucionAreas.Add(valores);
                                                vinculacion2.TotalPorcentajes += decimal.Parse(row["PORCENTAJE"].ToString());
                                            }
                                        }
                                    }
                                    // The detail's own area takes whatever the secondary areas
                                    // leave. Example: secondary areas at 30 and 20 give the main
                                    // area 100 - 50 = 50, and with no secondary area it gets 100.
                                    // If the secondary shares add up to 100 the main area gets 0,
                                    // and above 100 it gets a negative share.
                                    decimal porcentajeRestante = 100;
                                    if (vinculacion2.TotalPorcentajes > 0)
                                    {
                                        porcentajeRestante = 100 - vinculacion2.TotalPorcentajes;
                                        vinculacion2.TotalPorcentajes += porcentajeRestante;
                                    }
                                    // The main area is added after all secondary areas, so it is
                                    // always the last entry and is the one that receives the
                                    // rounding correction in the share loop.
                                    ValoresDistribucionAreas vinculacionPorArea = new ValoresDistribucionAreas()
                                    {
                                        CodArea = dr.GetValue(3).ToString(),
                                        Porcentaje = porcentajeRestante
                                    };
                                    vinculacion2.ValoresDistribucionAreas.Add(vinculacionPorArea);

                                    // Occasional novelties of the vinculation in this nomina. Only
                                    // those with an area become AreaNovedades entries below.
                                    DataTable dtNovedadesOcasionales = ObtenerDatosLiquidacionNovOcasionalEmpleado(numvinculacion, cod_nomina);
                                    List<ValoresDistribucionPorcentajesConceptosAreas> valoresDistribucionPorcentajes = new List<ValoresDistribucionPorcentajesConceptosAreas>();


                                    /*********Distribucion concepto por distribucion Centro de Costo 20/09/2021*********/
                                    /*********Distribucion CentroCosto 28/01/2022**********/
                                    decimal vlr_liquidacionHorasInt = 0;
                                    // These values are set only when the contribution-base table
                                    // has a row for the configured concept, and they stay 0
                                    // otherwise. The branches below treat 0 as a missing payroll
                                    // record for that concept.
                                    decimal vlr_liquidacionHorasEx = 0;
                                    decimal vlr_liquidacionHorasNoc = 0;

                                    // Only the first row of each selection is read later. If a
                                    // concept has several rows for the detail, the rest are
                                    // ignored.
                                    DataRow[] sumatoriaHorasInt = dtLiquidacionIBC.Select("CODCONCEPTO = '" + sConceptoHomologoIBCHorasInt + "'");
                                    DataRow[] sumatoriaHorasEx = dtLiquidacionIBC.Select("CODCONCEPTO = '" + sConceptoHomologoIBCHorasEx + "'");
                                    DataRow[] sumatoriaHorasNoc = dtLiquidacionIBC.Select("CODCONCEPTO = '" + sConceptoHomologoIBCHorasNoc + "'");

                                    // Novelties without an area are dropped here and take no part
                                    // in any branch.
                                    DataRow[] areasNovedades = dtNovedadesOcasionales.Select("CODAREA IS NOT NULL");
                                    List<AreaNovedades> listaAreasNovedades = new List<AreaNovedades>();
                                    if (areasNovedades.Length != 0)
                                    {
                                        for (int i = 0; i < areasNovedades.Length; i++)
                                        {
                                            listaAreasNovedades.Add(new AreaNovedades()
                                            {
                                                CodConceptoNovedad = areasNovedades[i]["CODCONCEPTO"].ToString(),
                                                CodArea = areasNovedades[i]["CODAREA"].ToString(),
                                                EsSalarial = areasNovedades[i]["ESSALARIAL"].ToString(),
                                                Valor = areasNovedades[i]["VALOR"].ToString()
                                            });
                                        }
                                    }

                                    // The counts of salary ("S") and non-salary ("N") novelties
                                    // with an area decide between the branches below. Values other
                                    // than S and N count in neither.
                                    decimal cantidadDistribucionAreas = listaAreasNovedades.Where(x => x.EsSalarial == "S").Count();
                                    decimal cantidadDistribucionAreasConceptosNoSalariales = listaAreasNovedades.Where(x => x.EsSalarial == "N").Count();
                                    // Number of distinct details this vinculation has in the
                                    // nomina. Above 1, the homologue total is summed over all
                                    // details of the vinculation instead of being read from this
                                    // detail's rows.
                                    decimal cantidadVinculacionNomina = ObtenerCountNumVinculacionNomina(cod_nomina, decimal.Parse(numvinculacion));

                                    // Each liquidated item of the detail is split on its own. An
                                    // ApplicationException stops only the current item, and rows
                                    // it already added to lstDistribucion stay there. Other
                                    // exceptions, such as a failed parse, leave the loop and end
                                    // the run in Error.
                                    foreach (DataRow rowLiqem in dtLiquidacionEmpleado.Rows)
                                    {
                                        try
                                        {
                                            string ConceptoGeneral = rowLiqem["CODCONCEPTO"].ToString();
                                            // Set by any branch that writes novelty rows. It tells
                                            // the area loop to split only what the novelties left.
                                            bool vinculacionValoresDistribucionArea = false;
                                            decimal valorDistribuido = 0;
                                            decimal SumValorDistribuido = 0;
                                            // The liquidated value is rounded to a whole number
                                            // with Math.Round's default round-half-to-even rule,
                                            // so 1234.5 becomes 1234 and 1235.5 becomes 1236.
                                            // VALORBASE keeps the unrounded value.
                                            decimal valorLiquidacion = Math.Round(decimal.Parse(rowLiqem["VALOR"].ToString()));

                                            decimal sumatoriaConceptoReal = 0;
                                            // CENTRO DE COSTOS INGRESO BASE DE COTIZACION
                                            sConceptoHomologoIBC = (ObtenerHomologoConceptoIBC(ConceptoGeneral));
                                            // An empty homologue means the concept has no
                                            // DistCenCosIBC entry, and sumatoriaConceptoReal stays
                                            // 0. Example: with two details, the homologue's VALOR
                                            // is summed over both; with one detail, the first
                                            // matching row of this detail is used.
                                            if (!string.IsNullOrWhiteSpace(sConceptoHomologoIBC))
                                            {
                                                if (cantidadVinculacionNomina > 1)
                                                    sumatoriaConceptoReal = ObtenerSumatoriaConcepto(cod_nomina, decimal.Parse(numvinculacion), sConceptoHomologoIBC);
                                                else
                                                {
                                                    DataRow[] filtro = dtLiquidacionIBC.Select("CODCONCEPTO = '" + sConceptoHomologoIBC + "'");
                                                    if (filtro.Length != 0)
                                                        sumatoriaConceptoReal = Convert.ToDecimal(filtro[0]["VALOR"]);
                                                }

                                            }

                                            // This ratio is the integral-hours value divided by
                                            // the item's contribution-base sum; the *100 and /100
                                            // cancel out. For example, 300000 / 1200000 = 0.25.
                                            // The ratio is reset for each item, so a value set for
                                            // one item does not carry over to the items after it.
                                            decimal vlr_sumatoriaLiquidacionHorasInt = 0;
                                            if (sumatoriaHorasInt.Length != 0)
                                            {
                                                // If the 6528 value is 0, or the item has no
                                                // homologue total, the ratio stays 0. The first and
                                                // third branches are then skipped, and the second
                                                // branch can apply.
                                                vlr_liquidacionHorasInt = Convert.ToDecimal(sumatoriaHorasInt[0]["VALOR"]);
                                                if (vlr_liquidacionHorasInt > 0 && sumatoriaConceptoReal > 0) //Si ya tengo la liquidación real de las horas.
                                                {
                                                    vlr_sumatoriaLiquidacionHorasInt = (vlr_liquidacionHorasInt * 100) / sumatoriaConceptoReal / 100;
                                                }
                                            }

                                            if (sumatoriaHorasEx.Length != 0)
                                                vlr_liquidacionHorasEx = Convert.ToDecimal(sumatoriaHorasEx[0]["VALOR"]);

                                            if (sumatoriaHorasNoc.Length != 0)
                                                vlr_liquidacionHorasNoc = Convert.ToDecimal(sumatoriaHorasNoc[0]["VALOR"]);

                                            // An empty third-party code is stored as DBNull.Value
                                            // so the insert writes a database null. DBNull.Value
                                            // is a single instance, so grouping treats all such
                                            // rows as equal.
                                            object Tercero = rowLiqem["CODTERCERO"].ToString();
                                            if (Tercero.ToString() == "")
                                            {
                                                Tercero = DBNull.Value;
                                            }
                                            /***********************************************************************************************/

                                            if (vlr_sumatoriaLiquidacionHorasInt > 0 && excluidos.Contains(ConceptoGeneral) && listaAreasNovedades.Count() > 0)
                                            {
                                                // First branch: the concept is in the 6472 list, the
                                                // ratio is above 0 and there are area entries. Each
                                                // salary entry takes value / extra-hours value. A
                                                // non-salary entry takes value / night-hours value
                                                // when there are several, or the ratio itself when
                                                // it is the only one. A zero night-hours value with
                                                // several non-salary entries becomes an item error
                                                // before it can be used as a divisor.
                                                foreach (AreaNovedades nov in listaAreasNovedades)
                                                {
                                                    decimal porcentaje = 0;
                                                    decimal valoresNovedades = 0;

                                                    if (nov.EsSalarial == "S")
                                                    {
                                                        // The configuration check at the top of Ejecutar
                                                        // already makes the blank test true, so a zero 6474
                                                        // value always ends the item with this error before
                                                        // the division. Example: a novelty of 200000 over
                                                        // 800000 gives 0.25, and a liquidated 1000000 then
                                                        // yields 250000.
                                                        if (vlr_liquidacionHorasEx == 0 && !string.IsNullOrWhiteSpace(sConceptoHomologoIBCHorasEx))
                                                            throw new ApplicationException(string.Format("NUMVINCULACION: {0}, VinculacionDet: {1}, No existe registro en nomina para el concepto {2}", rowLiqem["NUMVINCULACION"], rowLiqem["VINCULACIONDET"], sConceptoHomologoIBCHorasEx));

                                                        porcentaje = decimal.Parse(nov.Valor) / vlr_liquidacionHorasEx;
                                                        valorDistribuido = valorLiquidacion * porcentaje;
                                                    }
                                                    else if (nov.EsSalarial == "N" && cantidadDistribucionAreasConceptosNoSalariales > 1)
                                                    {
                                                        // This check runs before the division by the 6496
                                                        // value, so a missing night-hours record ends the
                                                        // item instead of dividing by zero.
                                                        if (vlr_liquidacionHorasNoc == 0)
                                                            throw new ApplicationException(string.Format("NUMVINCULACION: {0}, VinculacionDet: {1}, No existe registro en nomina para el concepto {2}", rowLiqem["NUMVINCULACION"], rowLiqem["VINCULACIONDET"], sConceptoHomologoIBCHorasNoc));

                                                        valoresNovedades = decimal.Parse(nov.Valor) / vlr_liquidacionHorasNoc;
                                                        valorDistribuido = valorLiquidacion * valoresNovedades;
                                                    }
                                                    else if (nov.EsSalarial == "N" && cantidadDistribucionAreasConceptosNoSalariales == 1)
                                                    {
                                                        // With a single non-salary novelty the share is the
                                                        // ratio itself. Example: a ratio of 0.25 on a
                                                        // liquidated 1000000 gives 250000.
                                                        valorDistribuido = valorLiquidacion * vlr_sumatoriaLiquidacionHorasInt;
                                                    }
                                                    // Each split is rounded to one decimal with
                                                    // Math.Round, then passed through Redondeo with 3
                                                    // and 1, before it is added to SumValorDistribuido.
                                                    valorDistribuido = Redondeo(Math.Round(valorDistribuido, 1), 3, 1);

                                                    // Novelty rows carry 100 as their percentage and the
                                                    // novelty's area. CODDISTRIBUCIONAREA and
                                                    // SECUENCIADISTRIBUCION keep their defaults here,
                                                    // and the real numbers are given at insertion.
                                                    lstDistribucion.Add(new DistribucionArea_MPP
                                                    {
                                                        NUMVINCULACION = decimal.Parse(rowLiqem["NUMVINCULACION"].ToString()),
                                                        CODCONCEPTO = rowLiqem["CODCONCEPTO"].ToString(),
                                                        FECHA = DateTime.Parse(rowLiqem["FECHA"].ToString()),
                                                        CODPROCEDENCIA = decimal.Parse(rowLiqem["CODPROCEDENCIA"].ToString()),
                                                        CODNOMINA = rowLiqem["CODNOMINA"].ToString(),
                                                        CODEMPLEADO = decimal.Parse(rowLiqem["CODEMPLEADO"].ToString()),
                                                        VINCULACIONDET = decimal.Parse(rowLiqem["VINCULACIONDET"].ToString()),
                                                        CLASECONCEPTO = rowLiqem["CLASECONCEPTO"].ToString(),
                                                        TIPOCONCEPTO = rowLiqem["TIPOCONCEPTO"].ToString(),
                                                        CODPROCESO = decimal.Parse(rowLiqem["CODPROCESO"].ToString()),
                                                        VALORDISTRIBUIDO = valorDistribuido,
                                                        VALORBASE = decimal.Parse(rowLiqem["VALOR"].ToString()),
                                                        PORCENTAJEDISTRIBUCION = 100,
                                                        FECHANOMINA = DateTime.Parse(rowLiqem["FECHANOMINA"].ToString()),
                                                        FECHAINI = DateTime.Parse(rowLiqem["FECHAINI"].ToString()),
                                                        CODTERCERO = Tercero,
                                                        CTADEBITO = rowLiqem["CTADEBITO"].ToString(),
                                                        CTACREDITO = rowLiqem["CTACREDITO"].ToString(),
                                                        CLAVELIQUIDACION = rowLiqem["CLAVELIQUIDACION"].ToString(),
                                                        FECHALIQUIDACION = DateTime.Parse(rowLiqem["FECHALIQUIDACION"].ToString()),
                                                        USUARIO = rowLiqem["USUARIO"].ToString(),
                                                        CODAREA = decimal.Parse(nov.CodArea),
                                                        CODESQUEMA = decimal.Parse(rowLiqem["CODESQUEMA"].ToString()),
                                                    });
                                                    // Records that part of the value went to novelties,
                                                    // so the area loop below splits only the remainder.
                                                    vinculacionValoresDistribucionArea = true;
                                                    SumValorDistribuido += valorDistribuido;
                                                }
                                            }
                                            else if (listaAreasNovedades.Count > 0 && (rowLiqem["TIPOCONCEPTO"].Equals("A") || rowLiqem["TIPOCONCEPTO"].Equals("P")) && vlr_sumatoriaLiquidacionHorasInt == 0)
                                            {
                                                // Second branch: novelties exist, the item type is A
                                                // or P, and the ratio is 0. Only salary novelties
                                                // are split. If every novelty is non-salary, the
                                                // branch is still taken: it adds nothing and blocks
                                                // the later branches, so the areas share the whole
                                                // value.
                                                foreach (AreaNovedades nov in listaAreasNovedades.Where(x => x.EsSalarial == "S"))
                                                {
                                                    // The two checks tell apart a concept with no
                                                    // DistCenCosIBC homologue from a homologue without a
                                                    // payroll value. Either case leaves the divisor at
                                                    // 0, so each throws before the division.
                                                    if (sumatoriaConceptoReal == 0 && string.IsNullOrWhiteSpace(sConceptoHomologoIBC))
                                                        throw new ApplicationException(string.Format("NUMVINCULACION: {0}, VinculacionDet: {1}, No existe un homólogo de ingreso base de cotización para el concepto {2}.", rowLiqem["NUMVINCULACION"], rowLiqem["VINCULACIONDET"], ConceptoGeneral));

                                                    if (sumatoriaConceptoReal == 0 && !string.IsNullOrWhiteSpace(sConceptoHomologoIBC))
                                                        throw new ApplicationException(string.Format("NUMVINCULACION: {0}, VinculacionDet: {1}, No existe registro en nomina de ingreso base de cotización {2}, CODCONCEPTO: {3}.", rowLiqem["NUMVINCULACION"], rowLiqem["VINCULACIONDET"], sConceptoHomologoIBC, ConceptoGeneral));

                                                    // Example: a novelty of 300000 against a homologue
                                                    // total of 1200000 gives 0.25, so a liquidated
                                                    // 800000 yields 200000 for the novelty's area.
                                                    decimal porcentaje = decimal.Parse(nov.Valor) / sumatoriaConceptoReal;
                                                    valorDistribuido = valorLiquidacion * porcentaje;
                                                    valorDistribuido = Redondeo(Math.Round(valorDistribuido, 1), 3, 1);
                                                    lstDistribucion.Add(new DistribucionArea_MPP
                                                    {
                                                        NUMVINCULACION = decimal.Parse(rowLiqem["NUMVINCULACION"].ToString()),
                                                        CODCONCEPTO = rowLiqem["CODCONCEPTO"].ToString(),
                                                        FECHA = DateTime.Parse(rowLiqem["FECHA"].ToString()),
                                                        CODPROCEDENCIA = decimal.Parse(rowLiqem["CODPROCEDENCIA"].ToString()),
                                                        CODNOMINA = rowLiqem["CODNOMINA"].ToString(),
                                                        CODEMPLEADO = decimal.Parse(rowLiqem["CODEMPLEADO"].ToString()),
                                                        VINCULACIONDET = decimal.Parse(rowLiqem["VINCULACIONDET"].ToString()),
                                                        CLASECONCEPTO = rowLiqem["CLASECONCEPTO"].ToString(),
                                                        TIPOCONCEPTO = rowLiqem["TIPOCONCEPTO"].ToString(),
                                                        CODPROCESO = decimal.Parse(rowLiqem["CODPROCESO"].ToString()),
                                                        VALORDISTRIBUIDO = valorDistribuido,
                                                        VALORBASE = decimal.Parse(rowLiqem["VALOR"].ToString()),
                                                        PORCENTAJEDISTRIBUCION = 100,
                                                        FECHANOMINA = DateTime.Parse(rowLiqem["FECHANOMINA"].ToString()),
                                                        FECHAINI = DateTime.Parse(rowLiqem["FECHAINI"].ToString()),
                                                        CODTERCERO = Tercero,
                                                        CTADEBITO = rowLiqem["CTADEBITO"].ToString(),
                                                        CTACREDITO = rowLiqem["CTACREDITO"].ToString(),
                                                        CLAVELIQUIDACION = rowLiqem["CLAVELIQUIDACION"].ToString(),
                                                        FECHALIQUIDACION = DateTime.Parse(rowLiqem["FECHALIQUIDACION"].ToString()),
                                                        USUARIO = rowLiqem["USUARIO"].ToString(),
                                                        CODAREA = decimal.Parse(nov.CodArea),
                                                        CODESQUEMA = decimal.Parse(rowLiqem["CODESQUEMA"].ToString()),
                                                        CODDISTRIBUCIONAREA = 0,
                                                        SECUENCIADISTRIBUCION = 0,
                                                    });

                                                    vinculacionValoresDistribucionArea = true;
                                                    SumValorDistribuido += valorDistribuido;
                                                }
                                            }
                                            else if (cantidadDistribucionAreas > 0 && cantidadDistribucionAreasConceptosNoSalariales > 0 && (rowLiqem["TIPOCONCEPTO"].Equals("A") || rowLiqem["TIPOCONCEPTO"].Equals("P")) && vlr_sumatoriaLiquidacionHorasInt > 0)
                                            {
                                                // Third branch: both salary and non-salary novelties
                                                // exist, the type is A or P, and the ratio is above
                                                // 0. It is reached only when the first branch was
                                                // not, which means the concept is not in the 6472
                                                // list. Only salary novelties are split over the
                                                // 6474 value, and non-salary novelties add nothing
                                                // here.
                                                foreach (AreaNovedades nov in listaAreasNovedades.Where(x => x.EsSalarial == "S"))
                                                {
                                                    if (vlr_liquidacionHorasEx == 0 && !string.IsNullOrWhiteSpace(sConceptoHomologoIBCHorasEx))
                                                        throw new ApplicationException(string.Format("NUMVINCULACION: {0}, VinculacionDet: {1}, No existe registro en nomina para el concepto {2}", rowLiqem["NUMVINCULACION"], rowLiqem["VINCULACIONDET"], sConceptoHomologoIBCHorasEx));

                                                    // Example: a novelty of 150000 over a 6474 value of
                                                    // 600000 gives 0.25, so a liquidated 400000 yields
                                                    // 100000 for that area.
                                                    decimal porcentaje = decimal.Parse(nov.Valor) / vlr_liquidacionHorasEx;
                                                    valorDistribuido = valorLiquidacion * porcentaje;
                                                    valorDistribuido = Redondeo(Math.Round(valorDistribuido, 1), 3, 1);
                                                    lstDistribucion.Add(new DistribucionArea_MPP
                                                    {
                                                        NUMVINCULACION = decimal.Parse(rowLiqem["NUMVINCULACION"].ToString()),
                                                        CODCONCEPTO = rowLiqem["CODCONCEPTO"].ToString(),
                                                        FECHA = DateTime.Parse(rowLiqem["FECHA"].ToString()),
                                                        CODPROCEDENCIA = decimal.Parse(rowLiqem["CODPROCEDENCIA"].ToString()),
                                                        CODNOMINA = rowLiqem["CODNOMINA"].ToString(),
                                                        CODEMPLEADO = decimal.Parse(rowLiqem["CODEMPLEADO"].ToString()),
                                                        VINCULACIONDET = decimal.Parse(rowLiqem["VINCULACIONDET"].ToString()),
                                                        CLASECONCEPTO = rowLiqem["CLASECONCEPTO"].ToString(),
                                                        TIPOCONCEPTO = rowLiqem["TIPOCONCEPTO"].ToString(),
                                                        CODPROCESO = decimal.Parse(rowLiqem["CODPROCESO"].ToString()),
                                                        VALORDISTRIBUIDO = valorDistribuido,
                                                        VALORBASE = decimal.Parse(rowLiqem["VALOR"].ToString()),
                                                        PORCENTAJEDISTRIBUCION = 100,
                                                        FECHANOMINA = DateTime.Parse(rowLiqem["FECHANOMINA"].ToString()),
                                                        FECHAINI = DateTime.Parse(rowLiqem["FECHAINI"].ToString()),
                                                        CODTERCERO = Tercero,
                                                        CTADEBITO = rowLiqem["CTADEBITO"].ToString(),
                                                        CTACREDITO = rowLiqem["CTACREDITO"].ToString(),
                                                        CLAVELIQUIDACION = rowLiqem["CLAVELIQUIDACION"].ToString(),
                                                        FECHALIQUIDACION = DateTime.Parse(rowLiqem["FECHALIQUIDACION"].ToString()),
                                                        USUARIO = rowLiqem["USUARIO"].ToString(),
                                                        CODAREA = decimal.Parse(nov.CodArea),
                                                        CODESQUEMA = decimal.Parse(rowLiqem["CODESQUEMA"].ToString()),
                                                    });

                                                    vinculacionValoresDistribucionArea = true;
                                                    SumValorDistribuido += valorDistribuido;
                                                }
                                            }
                                            else if (listaAreasNovedades.Where(x => x.CodConceptoNovedad == ConceptoGeneral).Count() > 0)
                                            {
                                                // Fourth branch: novelties whose concept equals the
                                                // item's concept. Each takes its own recorded value
                                                // rather than a share of the item, because
                                                // multiplying by 100 and dividing by 100 leaves the
                                                // value unchanged. If these values add up to more
                                                // than the item value, the remainder the areas share
                                                // is negative.
                                                foreach (AreaNovedades nov in listaAreasNovedades.Where(x => x.CodConceptoNovedad == ConceptoGeneral))
                                                {
                                                    decimal porcentaje = 100;
                                                    decimal vlr_limpioIndependientemente = ((decimal.Parse(nov.Valor) * porcentaje) / 100);
                                                    vlr_limpioIndependientemente = Redondeo(Math.Round(vlr_limpioIndependientemente, 1), 3, 1);

                                                    // This is the same counter that numbers the inserts,
                                                    // so every entry here moves the numbers given to the
                                                    // inserted rows.
                                                    SecuenciaDistribucion = SecuenciaDistribucion + 1;
                                                    lstDistribucion.Add(new DistribucionArea_MPP
                                                    {
                                                        NUMVINCULACION = decimal.Parse(rowLiqem["NUMVINCULACION"].ToString()),
                                                        CODCONCEPTO = rowLiqem["CODCONCEPTO"].ToString(),
                                                        FECHA = DateTime.Parse(rowLiqem["FECHA"].ToString()),
                                                        CODPROCEDENCIA = decimal.Parse(rowLiqem["CODPROCEDENCIA"].ToString()),
                                                        CODNOMINA = rowLiqem["CODNOMINA"].ToString(),
                                                        CODEMPLEADO = decimal.Parse(rowLiqem["CODEMPLEADO"].ToString()),
                                                        VINCULACIONDET = decimal.Parse(rowLiqem["VINCULACIONDET"].ToString()),
                                                        CLASECONCEPTO = rowLiqem["CLASECONCEPTO"].ToString(),
                                                        TIPOCONCEPTO = rowLiqem["TIPOCONCEPTO"].ToString(),
                                                        CODPROCESO = decimal.Parse(rowLiqem["CODPROCESO"].ToString()),
                                                        VALORDISTRIBUIDO = vlr_limpioIndependientemente,
                                                        VALORBASE = decimal.Parse(rowLiqem["VALOR"].ToString()),
                                                        PORCENTAJEDISTRIBUCION = porcentaje,
                                                        FECHANOMINA = DateTime.Parse(rowLiqem["FECHANOMINA"].ToString()),
                                                        FECHAINI = DateTime.Parse(rowLiqem["FECHAINI"].ToString()),
                                                        CODTERCERO = Tercero,
                                                        CTADEBITO = rowLiqem["CTADEBITO"].ToString(),
                                                        CTACREDITO = rowLiqem["CTACREDITO"].ToString(),
                                                        CLAVELIQUIDACION = rowLiqem["CLAVELIQUIDACION"].ToString(),
                                                        FECHALIQUIDACION = DateTime.Parse(rowLiqem["FECHALIQUIDACION"].ToString()),
                                                        USUARIO = rowLiqem["USUARIO"].ToString(),
                                                        CODAREA = decimal.Parse(nov.CodArea),
                                                        CODESQUEMA = decimal.Parse(rowLiqem["CODESQUEMA"].ToString()),
                                                    });

                                                    vinculacionValoresDistribucionArea = true;
                                                    SumValorDistribuido += vlr_limpioIndependientemente;
                                                }
                                            }

                                            int index = 0;
                                            // The remainder is fixed before the loop, so every
                                            // area's share comes from the same amount even as
                                            // SumValorDistribuido grows inside it.
                                            decimal valorRestante = valorLiquidacion - SumValorDistribuido;
                                            foreach (ValoresDistribucionAreas valoresDistribucionArea in vinculacion2.ValoresDistribucionAreas)
                                            {
                                                index++;
                                                decimal limpia = 0;
                                                // With novelty rows, the areas share what is left;
                                                // without them, they share the whole value. When the
                                                // list holds only the main area, both formulas give
                                                // the same amount, because SumValorDistribuido has
                                                // not changed yet at that point.
                                                if (vinculacionValoresDistribucionArea)
                                                {
                                                    if (vinculacion2.ValoresDistribucionAreas.Count() > 1)
                                                        limpia = ((valorRestante) * valoresDistribucionArea.Porcentaje) / 100;
                                                    else
                                                        limpia = ((valorLiquidacion - SumValorDistribuido) * valoresDistribucionArea.Porcentaje) / 100;
                                                }
                                                else
                                                {
                                                    limpia = ((valorLiquidacion) * valoresDistribucionArea.Porcentaje) / 100;
                                                }

                                                // Example: novelties took 250000 of 1000000, leaving
                                                // 750000. A secondary area at 30 and the main area
                                                // at 70 get 225000 and 525000, and the running sum
                                                // reaches 1000000.
                                                limpia = Redondeo(Math.Round(limpia, 1), 3, 1);
                                                SumValorDistribuido += limpia;


                                                // On the last entry, which is always the main area,
                                                // any gap between the item value and all rows
                                                // written for the item is added to that share. The
                                                // rows of one item therefore add up to the rounded
                                                // item value. Example: if the shares come out as
                                                // 333333.3 and 666666.6 of 1000000, the last one
                                                // becomes 666666.7.
                                                if (index == vinculacion2.ValoresDistribucionAreas.Count())
                                                {
                                                    if (valorLiquidacion != SumValorDistribuido)
                                                    {
                                                        limpia = limpia + (valorLiquidacion - SumValorDistribuido);
                                                    }
                                                }
                                                /*****************************************Distribucion por Areas Secundarias*******************************************/

                                                string codarea = valoresDistribucionArea.CodArea.ToString();
                                                // Area rows carry the area's percentage. They merge
                                                // with a novelty row of the same area only when that
                                                // percentage is 100, since the grouping key includes
                                                // the percentage.
                                                lstDistribucion.Add(new DistribucionArea_MPP
                                                {
                                                    NUMVINCULACION = decimal.Parse(rowLiqem["NUMVINCULACION"].ToString()),
                                                    CODCONCEPTO = rowLiqem["CODCONCEPTO"].ToString(),
                                                    FECHA = DateTime.Parse(rowLiqem["FECHA"].ToString()),
                                                    CODPROCEDENCIA = decimal.Parse(rowLiqem["CODPROCEDENCIA"].ToString()),
                                                    CODNOMINA = rowLiqem["CODNOMINA"].ToString(),
                                                    CODEMPLEADO = decimal.Parse(rowLiqem["CODEMPLEADO"].ToString()),
                                                    VINCULACIONDET = decimal.Parse(rowLiqem["VINCULACIONDET"].ToString()),
                                                    CLASECONCEPTO = rowLiqem["CLASECONCEPTO"].ToString(),
                                                    TIPOCONCEPTO = rowLiqem["TIPOCONCEPTO"].ToString(),
                                                    CODPROCESO = decimal.Parse(rowLiqem["CODPROCESO"].ToString()),
                                                    VALORDISTRIBUIDO = limpia,
                                                    VALORBASE = decimal.Parse(rowLiqem["VALOR"].ToString()),
                                                    PORCENTAJEDISTRIBUCION = valoresDistribucionArea.Porcentaje,
                                                    FECHANOMINA = DateTime.Parse(rowLiqem["FECHANOMINA"].ToString()),
                                                    FECHAINI = DateTime.Parse(rowLiqem["FECHAINI"].ToString()),
                                                    CODTERCERO = Tercero,
                                                    CTADEBITO = rowLiqem["CTADEBITO"].ToString(),
                                                    CTACREDITO = rowLiqem["CTACREDITO"].ToString(),
                                                    CLAVELIQUIDACION = rowLiqem["CLAVELIQUIDACION"].ToString(),
                                                    FECHALIQUIDACION = DateTime.Parse(rowLiqem["FECHALIQUIDACION"].ToString()),
                                                    USUARIO = rowLiqem["USUARIO"].ToString(),
                                                    CODAREA = decimal.Parse(codarea),
                                                    CODESQUEMA = decimal.Parse(rowLiqem["CODESQUEMA"].ToString()),
                                                });
                                                /*****************************************Distribucion por Areas Secundarias*******************************************/
                                            }
                                        }
                                        catch (ApplicationException exception)
                                        {
                                            // Only the message is kept. The item's remaining rows
                                            // are not produced, and the loop goes on with the next
                                            // item.
                                            lstDetalleErrores.Add(exception.Message);
                                        }
                                    }
                                }

                                // Rows with a zero value are dropped, and rows equal in every
                                // field except value and numbering are summed into one. Example: a
                                // novelty row of 250000 and a main-area row at 100 percent for the
                                // same area, concept and other fields become one row holding the
                                // sum.
                                var query = from y in lstDistribucion
                                            where y.VALORDISTRIBUIDO != 0
                                            group y by new
                                            {
                                                // Every column except VALORDISTRIBUIDO,
                                                // CODDISTRIBUCIONAREA and SECUENCIADISTRIBUCION is
                                                // part of the key. A field added to
                                                // DistribucionArea_MPP but missing from this key and
                                                // from the select below is not copied to the
                                                // inserted rows.
                                                y.NUMVINCULACION,
                                                y.CODCONCEPTO,
                                                y.FECHA,
                                                y.CODPROCEDENCIA,
                                                y.CODNOMINA,
                                                y.CODEMPLEADO,
                                                y.VINCULACIONDET,
                                                y.CLASECONCEPTO,
                                                y.TIPOCONCEPTO,
                                                y.CODPROCESO,
                                                y.VALORBASE,
                                                y.PORCENTAJEDISTRIBUCION,
                                                y.FECHANOMINA,
                                                y.FECHAINI,
                                                y.CODTERCERO,
                                                y.CTADEBITO,
                                                y.CTACREDITO,
                                                y.CLAVELIQUIDACION,
                                                y.FECHALIQUIDACION,
                                                y.USUARIO,
                                                y.CODAREA,
                                                y.CODESQUEMA
                                            }
                                    into a
                                            select new DistribucionArea_MPP
                                            {
                                                NUMVINCULACION = a.Key.NUMVINCULACION,
                                                CODCONCEPTO = a.Key.CODCONCEPTO,
                                                FECHA = a.Key.FECHA,
                                                CODPROCEDENCIA = a.Key.CODPROCEDENCIA,
                                                CODNOMINA = a.Key.CODNOMINA,
                                                CODEMPLEADO = a.Key.CODEMPLEADO,
                                                VINCULACIONDET = a.Key.VINCULACIONDET,
                                                CLASECONCEPTO = a.Key.CLASECONCEPTO,
                                                TIPOCONCEPTO = a.Key.TIPOCONCEPTO,
                                                CODPROCESO = a.Key.CODPROCESO,
                                                VALORDISTRIBUIDO = a.Sum(z => z.VALORDISTRIBUIDO),
                                                VALORBASE = a.Key.VALORBASE,
                                                PORCENTAJEDISTRIBUCION = a.Key.PORCENTAJEDISTRIBUCION,
                                                FECHANOMINA = a.Key.FECHANOMINA,
                                                FECHAINI = a.Key.FECHAINI,
                                                CODTERCERO = a.Key.CODTERCERO,
                                                CTADEBITO = a.Key.CTADEBITO,
                                                CTACREDITO = a.Key.CTACREDITO,
                                                CLAVELIQUIDACION = a.Key.CLAVELIQUIDACION,
                                                FECHALIQUIDACION = a.Key.FECHALIQUIDACION,
                                                USUARIO = a.Key.USUARIO,
                                                CODAREA = a.Key.CODAREA,
                                                CODESQUEMA = a.Key.CODESQUEMA
                                            };

                                // Rows are inserted one at a time through the shared command. Each
                                // carries the run's single sequence value and the next
                                // SECUENCIADISTRIBUCION.
                                foreach (DistribucionArea_MPP distribucionArea in query.ToList())
                                {
                                    SecuenciaDistribucion = SecuenciaDistribucion + 1;
                                    // A failed insert does not stop this loop; its message goes
                                    // to the error file.
                                    try
                                    {
                                        // CODAREA is converted back to text because
                                        // InsertarDistribucionArea takes the area as a string.
                                        InsertarDistribucionArea(iCodigoSecuencia, SecuenciaDistribucion, distribucionArea.NUMVINCULACION, distribucionArea.CODCONCEPTO, distribucionArea.FECHA, distribucionArea.CODPROCEDENCIA, distribucionArea.CODNOMINA, distribucionArea.CODEMPLEADO, distribucionArea.VINCULACIONDET, distribucionArea.CLASECONCEPTO, distribucionArea.TIPOCONCEPTO, distribucionArea.CODPROCESO, distribucionArea.VALORDISTRIBUIDO, distribucionArea.VALORBASE, distribucionArea.PORCENTAJEDISTRIBUCION, distribucionArea.FECHANOMINA, distribucionArea.FECHAINI,
                                                             distribucionArea.CODTERCERO, distribucionArea.CTADEBITO, distribucionArea.CTACREDITO, distribucionArea.CLAVELIQUIDACION, distribucionArea.FECHALIQUIDACION, distribucionArea.USUARIO, distribucionArea.CODAREA.ToString(), distribucionArea.CODESQUEMA);
                                    }
                                    catch (Exception exInsert)
                                    {
                                        lstDetalleErrores.Add(exInsert.Message);
                                    }
                                }
                            }
                        }

                        // ErrorCaptura y Proceso TErminado, PRueba carga de archavo

                        if (lstDetalleErrores.Count() > 0)
                        {
                            // The error file uses the class name, with "XML" appended for the
                            // second name. Each collected message is written as one line.
                            prcHerramientas.inicializarGeneracionArchivo(sNombreClase, sNombreClase + "XML", bArchivoBase);
                            StringBuilder linea = new StringBuilder();
                            foreach (string Err in lstDetalleErrores)
                            {
                                linea.Clear();
                                linea.Append(Err);
                                prcHerramientas.EscribirLinea(linea, true, false, 0);
                            }

                            // The file is closed before InsertarArchivoPlano stores it for the
                            // request as txt.
                            prcHerramientas.TerminarGeneracionArchivo();
                            // SI el proceso genera error Actualiza el Archivo Plano
                            prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "txt", null);
                            // A run with item or insert errors still ends in Terminado state. Only
                            // the message differs from a run without errors.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Proceso Terminado con errores");
                        }
                        else
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Proceso Terminado");
                    }
                }
            }
            catch (Exception objEx)
            {
                UtilHG.EventoCatch(objEx);
                // The state message is Exception.ToString(), so it includes the exception type and
                // the stack trace.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, objEx.ToString());
            }
            finally
            {
                // Closes the connection field if it is still open. This covers runs that threw
                // before the using block finished.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /**********************************************************************************************************************/
        //Proceso Nuevo
        public DataTable ObtenerDatosDistribucionEmpleado(string numVinculacion, object fechaFinCodNomina, object fechaIniCodNomina)
        {
            // Loads the secondary-area rows of one vinculation into a new DataTable, using a
            // connection of its own. The WHERE keeps periods that cover the whole nomina, periods
            // that end on or before the nomina end, and open-ended periods. It is therefore wider
            // than the date test in Ejecutar, which makes the final choice by liquidation date.
            DataSet ds = new DataSet();
            IDbDataAdapter da;
            IDbCommand dc;
            using (IDbConnection cx = Motor.CrearConnection())
            using (dc = Motor.CrearCommand(cx))
            {
                dc.CommandText = $@"
                            SELECT NUMVINCULACION, CODAREA, PORCENTAJE, FECHAINI, FECHAFIN FROM AREASECUNDARIA_TPP 
                            WHERE NUMVINCULACION = {Motor.CrearParam(dc, "NUMVINCULACION")} AND ((FECHAFIN >= {Motor.CrearParam(dc, "FECHAFIN1", DbType.Date)} AND FECHAINI <= {Motor.CrearParam(dc, "FECHAINI1", DbType.Date)}) OR (FECHAFIN <= {Motor.CrearParam(dc, "FECHAFIN2", DbType.Date)} OR FECHAFIN IS NULL)  OR(FECHAFIN IS NULL AND FECHAINI <= {Motor.CrearParam(dc, "FECHAINI2", DbType.Date)}))";
                // The SQL uses each nomina date twice, so each value is bound to two parameters.
                // Values are matched to parameters by name, not by position.
                Motor.ValorParam(dc, "NUMVINCULACION", numVinculacion);
                Motor.ValorParam(dc, "FECHAINI1", fechaIniCodNomina);
                Motor.ValorParam(dc, "FECHAINI2", fechaIniCodNomina);
                Motor.ValorParam(dc, "FECHAFIN1", fechaFinCodNomina);
                Motor.ValorParam(dc, "FECHAFIN2", fechaFinCodNomina);
                cx.Open();
                da = Motor.CrearDataAdapter(dc);
                Motor.CargarDatos(ds, da, "AreaSecundaria");
                dc.Dispose();
                cx.Close();
            }
            return ds.Tables["AreaSecundaria"];
        }

        public DataTable ObtenerDatosLiquidacionEmpleado(string numVinculacion, string codNomina, string vinculacionDet)
        {
            DataSet ds = new DataSet();
            IDbDataAdapter da;
            IDbCommand dc;
            using (IDbConnection cx = Motor.CrearConnection())
            using (dc = Motor.CrearCommand(cx))
            {
                // Returns the liquidated items of one detail in the nomina. Each is joined to a
                // debit account of classification 1 for the detail's area and scheme, or to an
                // account row without area or scheme. An item appears once for each account row
                // that matches, and items with no such account are left out.
                dc.CommandText = $@"
                                                    SELECT LIQ.NUMVINCULACION,
                                                              LIQ.CODCONCEPTO,
                                                              LIQ.FECHA,
                                                              LIQ.CODPROCEDENCIA,
                                                              LIQ.CODNOMINA,
                                                              LIQ.CODEMPLEADO,
                                                              LIQ.VINCULACIONDET,
                                                              LIQ.CLASECONCEPTO,
                                                              LIQ.TIPOCONCEPTO,
                                                              LIQ.CODPROCESO,
                                                              LIQ.VALOR,
                                                              LIQ.FECHANOMINA,
                                                              LIQ.FECHAINI,
                                                              LIQ.ESTADO,
                                                              LIQ.CODTERCERO,
                                                              LIQ.CTADEBITO,
                                                              LIQ.CTACREDITO,
                                                              LIQ.CLAVELIQUIDACION,
                                                              LIQ.FECHALIQUIDACION,
                                                              LIQ.USUARIO,
                                                              VINCDET.CODAREA,
                                                              LIQ.CODESQUEMA,
                                                              CUTACON.CODCUENTA,
                                                              CONCEP.ESSALARIAL
                                                       FROM LIQUIDACION_TCL LIQ, CUENTACONCEPTO_TCL CUTACON, VINCULACIONDET_TPP VINCDET, CONCEPTO_TCL CONCEP
                                                       WHERE LIQ.CODNOMINA = {Motor.CrearParam(dc, "CodNomina")} AND LIQ.CODCONCEPTO = CUTACON.CODCONCEPTO AND CUTACON.CODCLASIFICACIONCUENTA = 1 AND CUTACON.CUENTATIPO = 'D' AND (VINCDET.CODAREA = CUTACON.CODAREA OR CUTACON.CODAREA IS NULL) AND (VINCDET.CODESQUEMA = CUTACON.CODESQUEMA OR CUTACON.CODESQUEMA IS NULL) AND LIQ.NUMVINCULACION = {Motor.CrearParam(dc, "NumVinculacion")} AND VINCDET.NUMVINCULACION = LIQ.NUMVINCULACION AND VINCDET.VINCULACIONDET = LIQ.VINCULACIONDET AND CONCEP.CODCONCEPTO = LIQ.CODCONCEPTO AND VINCDET.VINCULACIONDET = " + Motor.CrearParam(dc, "VinculacionDet");
                Motor.ValorParam(dc, "CodNomina", codNomina);
                Motor.ValorParam(dc, "NumVinculacion", numVinculacion);
                Motor.ValorParam(dc, "VinculacionDet", vinculacionDet);
                cx.Open();
                da = Motor.CrearDataAdapter(dc);
                Motor.CargarDatos(ds, da, "LiquidacionEmpleado");
                dc.Dispose();
                cx.Close();
            }
            return ds.Tables["LiquidacionEmpleado"];
        }

        public DataTable ObtenerDatosLiquidacionEmpleadoIngresoBaseCotizacion(string numVinculacion, string codNomina, string vinculacionDet)
        {
            DataSet ds = new DataSet();
            IDbDataAdapter da;
            IDbCommand dc;
            string sConceptoHomologoIBCHorasInt = Motor.LeerConfiguracion(6528, "0");
            string sConceptoHomologoIBCHorasEx = Motor.LeerConfiguracion(6474, "0");
            string sConceptoHomologoIBCHorasNoc = Motor.LeerConfiguracion(6496, "0");
            using (IDbConnection cx = Motor.CrearConnection())
            using (dc = Motor.CrearCommand(cx))
            {
                // Returns the contribution-base rows of one detail: items of the three configured
                // concepts, plus any concept listed as VALOR1 in DistCenCosIBC. Ejecutar looks up
                // both the homologues and the 6528, 6474 and 6496 concepts in the table returned
                // here.
                dc.CommandText = $@"
                                                        SELECT LIQ.NUMVINCULACION, LIQ.CODCONCEPTO, LIQ.VINCULACIONDET, LIQ.VALOR, LIQ.FECHANOMINA
                                                        FROM LIQUIDACION_TCL LIQ 
                                                        INNER JOIN VINCULACIONDET_TPP VINCDET ON VINCDET.NUMVINCULACION = LIQ.NUMVINCULACION AND VINCDET.VINCULACIONDET = LIQ.VINCULACIONDET 
                                                        WHERE LIQ.CODNOMINA = {Motor.CrearParam(dc, "CodNomina")} AND LIQ.NUMVINCULACION = {Motor.CrearParam(dc, "NumVinculacion")} AND VINCDET.VINCULACIONDET = {Motor.CrearParam(dc, "VinculacionDet")}
                                                        AND (LIQ.CODCONCEPTO IN ({Motor.CrearParam(dc, "ConceptoHorasInt")},{Motor.CrearParam(dc, "ConceptoHorasEx")},{Motor.CrearParam(dc, "ConceptoHorasNoc")})
                                                        OR LIQ.CODCONCEPTO IN(SELECT VALOR1 FROM LISTAVALOR_TH WHERE CODLISTAVALOR='DistCenCosIBC' GROUP BY VALOR1))";
                Motor.ValorParam(dc, "CodNomina", codNomina);
                Motor.ValorParam(dc, "NumVinculacion", numVinculacion);
                Motor.ValorParam(dc, "VinculacionDet", vinculacionDet);
                Motor.ValorParam(dc, "ConceptoHorasInt", sConceptoHomologoIBCHorasInt);
                Motor.ValorParam(dc, "ConceptoHorasEx", sConceptoHomologoIBCHorasEx);
                Motor.ValorParam(dc, "ConceptoHorasNoc", sConceptoHomologoIBCHorasNoc);
                cx.Open();
                da = Motor.CrearDataAdapter(dc);
                Motor.CargarDatos(ds, da, "LiquidacionEmpleadoIngresoBase");
                dc.Dispose();
                cx.Close();
            }
            return ds.Tables["LiquidacionEmpleadoIngresoBase"];
        }

        public DataTable ObtenerDatosLiquidacionNovOcasionalEmpleado(string numVinculacion, string codNomina)
        {
            DataSet ds = new DataSet();
            IDbDataAdapter da;
            IDbCommand dc;
            using (IDbConnection cx = Motor.CrearConnection())
            using (dc = Motor.CrearCommand(cx))
            {
                // Loads the occasional novelties of the vinculation for liquidation dates in the
                // nomina. The first half takes concepts that are not in alias DISTCCHORAS, with
                // their recorded values. The second half maps each DISTCCHORAS concept to its
                // output concept and prorates that concept's liquidated value by each novelty's
                // share of the concept total. Example: a liquidated 900000 with novelties of 10
                // and 20 gives 300000 and 600000 before Motor.Sql applies truncation. UNION also
                // removes duplicate rows.
                dc.CommandText = $@"
                                                        SELECT NOV.CODCONCEPTO, NOV.VALOR, NOV.CODAREA, CONCEP.ESSALARIAL 
                                                        FROM NOVOCASIONAL_TCL  NOV
                                                        INNER JOIN LIQUIDACION_TCL LIQ ON LIQ.FECHA = NOV.FECHALIQUIDACION
                                                        INNER JOIN CONCEPTO_TCL CONCEP ON CONCEP.CODCONCEPTO = NOV.CODCONCEPTO
                                                        WHERE NOV.NUMVINCULACION = {Motor.CrearParam(dc, "NumVinculacion1")}  AND LIQ.CODNOMINA = {Motor.CrearParam(dc, "CodNomina1")} AND NOV.CODCONCEPTO NOT IN(SELECT CODENTRADA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'DISTCCHORAS') GROUP BY NOV.CODCONCEPTO, NOV.VALOR, NOV.CODAREA, CONCEP.ESSALARIAL
                                                        UNION
                                                        SELECT ANDET.CODSALIDA CODCONCEPTO,{Motor.Sql.TruncNumeric(Motor.Sql.ConvNumber($@"LIQ.VALOR*NOV.VALOR/SUM(NOV.VALOR) OVER (PARTITION BY NOV.CODCONCEPTO)"), 0, 0)} VALOR, NOV.CODAREA,CONCEP.ESSALARIAL
                                                        FROM NOVOCASIONAL_TCL NOV
                                                        INNER JOIN ALIASNUMERODET_TH ANDET ON NOV.CODCONCEPTO = ANDET.CODENTRADA AND ANDET.CODALIASNUMERO = 'DISTCCHORAS'
                                                        INNER JOIN LIQUIDACION_TCL LIQ ON LIQ.FECHA = NOV.FECHALIQUIDACION AND LIQ.CODCONCEPTO = ANDET.CODSALIDA AND NOV.NUMVINCULACION = LIQ.NUMVINCULACION
                                                        INNER JOIN CONCEPTO_TCL CONCEP ON CONCEP.CODCONCEPTO = ANDET.CODSALIDA
                                                        WHERE NOV.VALOR > 0 AND NOV.NUMVINCULACION = {Motor.CrearParam(dc, "NumVinculacion2")}
                                                        AND LIQ.CODNOMINA = {Motor.CrearParam(dc, "CodNomina2")}
                                                        GROUP BY NOV.CODCONCEPTO,ANDET.CODSALIDA, NOV.VALOR, NOV.CODAREA, CONCEP.ESSALARIAL,LIQ.VALOR
                                                        ";
                // Both halves filter on the same vinculation and nomina, so each value is bound
                // twice under different names.
                Motor.ValorParam(dc, "NumVinculacion1", numVinculacion);
                Motor.ValorParam(dc, "CodNomina1", codNomina);
                Motor.ValorParam(dc, "NumVinculacion2", numVinculacion);
                Motor.ValorParam(dc, "CodNomina2", codNomina);
                cx.Open();
                da = Motor.CrearDataAdapter(dc);
                Motor.CargarDatos(ds, da, "LiquidacionNovedadesEmpleado");
                dc.Dispose();
                cx.Close();
            }
            return ds.Tables["LiquidacionNovedadesEmpleado"];
        }

        public bool DistribiurCentroCostoFijoEmpleado(string numVinculacion, string codNomina)
        {
            DataSet ds = new DataSet();
            IDbDataAdapter da;
            IDbCommand dc;
            using (IDbConnection cx = Motor.CrearConnection())
            using (dc = Motor.CrearCommand(cx))
            {
                dc.CommandText = $@"
                            SELECT LIQ.NUMVINCULACION, LIQ.CODCONCEPTO, LIQ.FECHA, LIQ.CODPROCEDENCIA, LIQ.CODNOMINA, LIQ.CODEMPLEADO, LIQ.VINCULACIONDET,
                            LIQ.CLASECONCEPTO, LIQ.TIPOCONCEPTO, LIQ.CODPROCESO, LIQ.VALORBASE, LIQ.FECHANOMINA, LIQ.FECHAINI, LIQ.ESTADO, LIQ.CODTERCERO,
                            LIQ.CTADEBITO, LIQ.CTACREDITO, LIQ.CLAVELIQUIDACION, LIQ.FECHALIQUIDACION, LIQ.USUARIO, LIQ.CODCENTROCOSTO, LIQ.CODESQUEMA, CUTACON.CODCUENTA
                            FROM LIQUIDACION_TCL LIQ
                            INNER JOIN CUENTACONCEPTO_TCL CUTACON ON CUTACON.CODCONCEPTO = LIQ.CODCONCEPTO AND CUTACON.CODCUENTA = LIQ.CTADEBITO
                            WHERE LIQ.CODNOMINA = {Motor.CrearParam(dc, "CodNomina")} AND CUTACON.CODCLASIFICACIONCUENTA = 1 AND LIQ.NUMVINCULACION = {Motor.CrearParam(dc, "NumVinculacion")}";
                Motor.ValorParam(dc, "CodNomina", codNomina);
                Motor.ValorParam(dc, "NumVinculacion", numVinculacion);
                cx.Open();
                da = Motor.CrearDataAdapter(dc);
                Motor.CargarDatos(ds, da, "LiquidacionCentroCosto");
                dc.Dispose();
                cx.Close();
            }
            foreach (DataRow item in ds.Tables["LiquidacionCentroCosto"].Rows)
            {

            }
            return true;
        }

        //Insertar Distribución de Areas
        public void InsertarDistribucionArea(
                                            decimal CodDistribucionArea,
                                            decimal SecuenciaDistribucion,
                                            decimal NumVinculacion,
                                            string CodConcepto,
                                            DateTime Fecha,
                                            decimal CodProcedencia,
                                            string CodNomina,
                                            decimal CodEmpleado,
                                            decimal VinculacionDet,
                                            string ClaseConcepto,
                                            string TipoConcepto,
                                            decimal CodProceso,
                                            decimal ValorDistribuido,
                                            decimal ValorBase,
                                            decimal PorcentajeDistribucion,
                                            DateTime FechaNomina,
                                            DateTime FechaIni,
                                            object CodTercero,
                                            string CtaDebito,
                                            string CtaCredito,
                                            string ClaveLiquidacion,
                                            DateTime FechaLiquidacion,
                                            string Usuario,
                                            string CodArea,
                                            decimal CodEsquema
            )
        {
            // Errors are logged and passed on to the caller. CodArea is passed
            // as text.
            try
            {
                // All 25 parameters of the shared insert command are overwritten on each call, so
                // no value from the previous row carries over.
                Motor.ValorParam(dcInsDistribucionAreas, "CodDistribucionArea", CodDistribucionArea);
                Motor.ValorParam(dcInsDistribucionAreas, "SecuenciaDistribucion", SecuenciaDistribucion);
                Motor.ValorParam(dcInsDistribucionAreas, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(dcInsDistribucionAreas, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcInsDistribucionAreas, "Fecha", Fecha);
                Motor.ValorParam(dcInsDistribucionAreas, "CodProcedencia", CodProcedencia);
                Motor.ValorParam(dcInsDistribucionAreas, "CodNomina", CodNomina);
                Motor.ValorParam(dcInsDistribucionAreas, "CodEmpleado", CodEmpleado);
                Motor.ValorParam(dcInsDistribucionAreas, "VinculacionDet", VinculacionDet);
                Motor.ValorParam(dcInsDistribucionAreas, "ClaseConcepto", ClaseConcepto);
                Motor.ValorParam(dcInsDistribucionAreas, "TipoConcepto", TipoConcepto);
                Motor.ValorParam(dcInsDistribucionAreas, "CodProceso", CodProceso);
                Motor.ValorParam(dcInsDistribucionAreas, "ValorDistribuido", ValorDistribuido);
                Motor.ValorParam(dcInsDistribucionAreas, "ValorBase", ValorBase);
                Motor.ValorParam(dcInsDistribucionAreas, "PorcentajeDistribucion", PorcentajeDistribucion);
                Motor.ValorParam(dcInsDistribucionAreas, "FechaNomina", FechaNomina);
                Motor.ValorParam(dcInsDistribucionAreas, "FechaIni", FechaIni);
                Motor.ValorParam(dcInsDistribucionAreas, "CodTercero", CodTercero);
                Motor.ValorParam(dcInsDistribucionAreas, "CtaDebito", CtaDebito);
                Motor.ValorParam(dcInsDistribucionAreas, "CtaCredito", CtaCredito);
                Motor.ValorParam(dcInsDistribucionAreas, "ClaveLiquidacion", ClaveLiquidacion);
                Motor.ValorParam(dcInsDistribucionAreas, "FechaLiquidacion", FechaLiquidacion);
                Motor.ValorParam(dcInsDistribucionAreas, "Usuario", Usuario);
                Motor.ValorParam(dcInsDistribucionAreas, "CodArea", CodArea);
                Motor.ValorParam(dcInsDistribucionAreas, "CodEsquema", CodEsquema);
                // The insert runs on the command created in IniciarObjetos, through the same Motor
                // helper Ejecutar uses for the delete.
                Motor.EjecutarNoQuery(dcInsDistribucionAreas);
            }
            catch (Exception objEx)
            {
                UtilHG.EventoCatch(objEx);
                throw;
            }
        }

        /// <summary>
        /// Returns the nomina's FECHAFIN from procesoliquidaciondet_tcl as a boxed DateTime. The
        /// value read is parsed from its text form, so it must come back as text that
        /// DateTime.Parse accepts in the current culture.
        /// </summary>
        public object ObtenerFechaFin(string CodNomina)
        {
            object obj = Motor.LeerEscalar("select pl.fechafin from procesoliquidaciondet_tcl pl where pl.CodNomina = " + Motor.Sql.Cadena(CodNomina));
            return DateTime.Parse(obj.ToString());
        }
        /// <summary>
        /// Same lookup as ObtenerFechaFin, for FECHAINI. Ejecutar binds this value to the two
        /// FECHAINI parameters of the secondary-area query.
        /// </summary>
        public object ObtenerFechaInicio(string CodNomina)
        {
            object obj = Motor.LeerEscalar("select pl.fechaini from procesoliquidaciondet_tcl pl where pl.CodNomina = " + Motor.Sql.Cadena(CodNomina));
            return DateTime.Parse(obj.ToString());
        }

        /// <summary>
        /// Returns VALOR1 of the DistCenCosIBC entry whose VALOR2 is the concept, or the empty
        /// default when no entry exists, which Ejecutar treats as no homologue. The concept is
        /// quoted into the SQL through Motor.Sql.Cadena rather than bound as a parameter.
        /// </summary>
        public string ObtenerHomologoConceptoIBC(string CodConcepto)
        {
            string sql = $@"SELECT VALOR1 FROM LISTAVALOR_TH WHERE CODLISTAVALOR='DistCenCosIBC' AND VALOR2 = {Motor.Sql.Cadena(CodConcepto)}";
            object obj = Motor.LeerEscalar(sql, string.Empty);
            string valor = obj.ToString();
            return valor;
        }

        public decimal ObtenerCountNumVinculacionNomina(string CodNomina, decimal NumVinculacion)
        {
            // Counts the distinct detail pairs of the vinculation in the nomina, with 0 as the
            // default. Ejecutar compares the count with 1 to decide where the homologue total
            // comes from.
            string sql = $@"SELECT COUNT(NUMVINCULACION) FROM (
SELECT DISTINCT LIQ.NUMVINCULACION, LIQ.VINCULACIONDET
FROM LIQUIDACION_TCL LIQ 
INNER JOIN VINCULACIONDET_TPP VINCDET ON VINCDET.NUMVINCULACION = LIQ.NUMVINCULACION AND VINCDET.VINCULACIONDET = LIQ.VINCULACIONDET
WHERE LIQ.CODNOMINA = {Motor.Sql.Cadena(CodNomina)} AND LIQ.NUMVINCULACION= {NumVinculacion} 
) X";
            object obj = Motor.LeerEscalar(sql, 0);
            string valor = obj.ToString();
            return decimal.Parse(valor);
        }

        public decimal ObtenerSumatoriaConcepto(string CodNomina, decimal NumVinculacion, string CodConcepto)
        {
            // Sums VALOR of one concept over every detail of the vinculation in the nomina.
            // Ejecutar uses this total when the vinculation has more than one detail.
            string sql = $@"SELECT SUM(VALOR) VALOR FROM LIQUIDACION_TCL WHERE CODNOMINA = {Motor.Sql.Cadena(CodNomina)} AND NUMVINCULACION = {NumVinculacion} AND CODCONCEPTO = {Motor.Sql.Cadena(CodConcepto)}";
            object obj = Motor.LeerEscalar(sql, 0);
            string valor = obj.ToString();
            return decimal.Parse(valor);
        }

        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // Must run before Ejecutar. It stores the request XML, the request code and both
            // flags, replaces bdPeticion, and sets the request to Proceso with the message
            // "Iniciando...".
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        private object ResultadoParametro(int iIndex)
        {
            decimal iCodigo;
            object iValor;
            string sTipo;

            // Parses the request XML on every call and returns the Valor of the Param at iIndex
            // under PeticionReporte/Params. Type F is parsed as a DateTime with the exact pattern
            // yyyy/MM/dd, and any other type is returned as text. Cod must parse as a decimal, or
            // the call throws before the value is read.
            XmlDocument doc = new XmlDocument();
            // With no resolver set, loading the document does not fetch external resources such as
            // DTDs or entities.
            doc.XmlResolver = null;
            doc.LoadXml(sParamXML);

            XmlNode objPeticionXML = doc.GetElementsByTagName("PeticionReporte")[0];
            // An index past the last Param gives null from the XmlNodeList, and the next line then
            // throws.
            XmlNode objParametro = objPeticionXML.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            iCodigo = decimal.Parse(objParametro.SelectSingleNode("Cod").InnerText);
            sTipo = objParametro.SelectSingleNode("TipoDato").InnerText.ToString();
            // With a null format provider, ParseExact uses the current culture, where "/" in the
            // pattern stands for that culture's date separator.
            if (sTipo == "F")
                iValor = DateTime.ParseExact(objParametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                iValor = objParametro.SelectSingleNode("Valor").InnerText.ToString();

            return iValor;
        }

        #endregion >> Ejecucion <<

        #endregion >> Metodos <<
    }
}
