/*
 * Builds a semicolon-separated personnel cost statistics file for one report request and records
 * the request's progress as it goes. Inicializar stores the request's parameter XML, request code
 * and output flags, and marks the request as starting. Ejecutar then writes a header line and runs
 * one aggregated query grouped by job level, position, grade, company address and city. It writes
 * one line per group through HerramientasReportes, reading each query parameter from the XML by
 * position through ResultadoParametro. Inicializar must run before Ejecutar, because the query
 * parameters and the request code used in every status update come from the fields it sets.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Xml;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Report generator that runs as a flat-file job through IArchivosPLanos and reaches the
    /// database through the Motor inherited from BaseBD.
    /// </summary>
    public class EstadisticasPersonalCostosArchivo : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Owns the output file: it is initialised before the header, receives every line, and is
        /// finished and then stored once the query has been read.
        /// </summary>
        HerramientasReportes prcHerramientas;

        /// <summary>
        /// Holds the connection created in Ejecutar so the finally block can still reach it after
        /// the using block has ended or an exception has left it.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Request parameter XML set by Inicializar; ResultadoParametro parses it again on every
        /// call.
        /// </summary>
        string sParamXML = "";
        /// <summary>
        /// Request code passed to every CambiarEstado call, so status updates go to the request
        /// that Inicializar received.
        /// </summary>
        long CodPeticion = 0;
        /// <summary>
        /// When true, each data line goes through ReemplazarCaracteresEspeciales before it is
        /// written; the header line does not.
        /// </summary>
        bool bCterEspeciales = false;
        /// <summary>
        /// Passed to both inicializarGeneracionArchivo and InsertarArchivoPlano, so the same value
        /// governs file creation and storage.
        /// </summary>
        bool bArchivoBase = false;

        /// <summary>
        /// Created here and created again in Inicializar, so status updates work even if
        /// Inicializar is skipped.
        /// </summary>
        PeticionBD bdPeticion;

        public EstadisticasPersonalCostosArchivo(Motor MotorBD)
            : base(MotorBD)
        {
            this.prcHerramientas = new HerramientasReportes(MotorBD);
            this.bdPeticion = new PeticionBD(MotorBD);
        }

        #region IArchivosPLanos Members

        /// <summary>
        /// Interface entry point that ignores its argument and runs the same generation as the
        /// parameterless overload.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Runs the whole job in order: file init, header, query, one line per row, file finish,
        /// file insert, final status. Any exception is caught here, so callers see a request in
        /// Error state instead of a thrown exception.
        /// </summary>
        public void Ejecutar()
        {
            string c = ";";
            // Row counter that drives the progress messages sent to the request status.
            decimal Contador = 0;
            StringBuilder Linea = new StringBuilder();

            try
            {

                // The chained assignment lets the using block dispose the connection while cnBD
                // keeps a reference for the finally block.
                using (IDbConnection cn = cnBD = this.Motor.CrearConnection())
                {
                    // Must come before the first EscribirLinea, since every later line is written
                    // into the file this call starts.
                    this.prcHerramientas.inicializarGeneracionArchivo("EstadisticasPersonalCostos", "Estadisticas", this.bArchivoBase);

                    // Header has 39 columns, labelled 0 to 38 in the trailing comments, matching
                    // the reader columns written for each row below.
                    Linea = new StringBuilder();
                    Linea.Append("NIVEL" + c); // 0
                    Linea.Append("SUBNIVEL" + c); // 1
                    Linea.Append("GR" + c); // 2
                    Linea.Append("DIRECCION" + c); // 3
                    Linea.Append("CIUDAD" + c); // 4
                    Linea.Append("CUIDADEMPLEADO" + c); // 5
                    Linea.Append("NO.EMP" + c); // 6
                    Linea.Append("SUELDO BASICO" + c); // 7
                    Linea.Append("GASTOS REP." + c); // 8
                    Linea.Append("BONIF SERV PRES." + c); // 9
                    Linea.Append("BONIF ESPECIAL" + c); // 10
                    Linea.Append("BONIF DIREC." + c); // 11
                    Linea.Append("OTRAS REMUN." + c); // 12
                    Linea.Append("HORAS EXTRAS" + c); // 13
                    Linea.Append("PRIMA ANTIG." + c); // 14
                    Linea.Append("PRIMA NAVIDAD" + c); // 15
                    Linea.Append("PRIMA SERVICIO" + c); // 16
                    Linea.Append("PRIMA VACACIONES" + c); // 17
                    Linea.Append("SUBS ALIMENTOS" + c); // 18
                    Linea.Append("PRIMA TECNICA" + c); // 19
                    Linea.Append("PRIMA LOCALIZ." + c); // 20
                    Linea.Append("PRIMA COORD." + c); // 21
                    Linea.Append("PRIMA RIESGO" + c); // 22
                    Linea.Append("AUX TRANS." + c); // 23
                    Linea.Append("INDEM VACAC." + c); // 24
                    Linea.Append("OTROS SERV PERSON." + c); // 25
                    Linea.Append("CESANTIAS" + c); // 26
                    Linea.Append("PENSIONES" + c); // 27
                    Linea.Append("EPS" + c); // 28
                    Linea.Append("ARP" + c); // 29
                    Linea.Append("SENA" + c); // 30
                    Linea.Append("ICBF" + c); // 31
                    Linea.Append("ESAP Y OTRAS" + c); // 32
                    Linea.Append("ESCUELAS" + c); // 33
                    Linea.Append("CAJA COMP." + c); // 34
                    Linea.Append("CESANTIAS APP" + c); // 35
                    Linea.Append("PENSIONES APP" + c); // 36
                    Linea.Append("EPS APP" + c); // 37
                    // The last column has no trailing separator, so each line has 38 separators
                    // and no empty 40th field.
                    Linea.Append("ARP APP"); // 38

                    // The header is written before the connection is opened, so it appears even
                    // when the query returns no rows.
                    this.prcHerramientas.EscribirLinea(Linea, true, false, 0);

                    // Opened explicitly because the command below uses cnBD and needs an open
                    // connection to execute the reader.
                    this.cnBD.Open();

                    IDbCommand cmd;

                    using (cmd = this.Motor.CrearCommand(cnBD))
                    {
                        // The inner query turns each liquidation row into 32 amounts by
                        // multiplying its value by the concept's C flags from PivConcepto_TCL,
                        // negating concepts of class 'RI'. For example, a value of 1000 with C01 =
                        // 1 and class 'RI' adds -1000 to sueba. Encargo columns, when not null,
                        // replace position, grade and level. The outer query counts distinct
                        // employees and sums each amount per group. ReporteTipo '1' sets the
                        // employee city to 0 and a blank, merging all work cities into one group;
                        // '2' splits groups by work city.
                        cmd.CommandText =
@"SELECT 
  CargoNivel,   CodCargo,   Grado,   Direccion,   Ciudad,   CiudadEmp,
  COUNT(Distinct CodEmpleado) NoEmpleados,
  SUM(sueba) sueba,   SUM(gstre) gstre,   SUM(bonse) bonse,   SUM(bonre) bonre,   SUM(bondi) bondi,   SUM(otrre) otrre,   SUM(hoext) hoext,   SUM(prian) prian,   SUM(prina) prina,   SUM(prise) prise,   SUM(priva) priva,   SUM(subal) subal,   SUM(pritc) pritc,   SUM(prilo) prilo,   SUM(prico) prico,   SUM(priri) priri,   SUM(subtr) subtr,   SUM(invac) invac,   SUM(otrse) otrse,   SUM(ecesa) ecesa,   SUM(epens) epens,   SUM(esalu) esalu,   SUM(eries) eries,   SUM(sena) sena,   SUM(icbf) icbf,   SUM(esap) esap,   SUM(escue) escue,   SUM(ccomp) ccomp,   SUM(pcesa) pcesa,   SUM(ppens) ppens,   SUM(psalu) psalu,   SUM(pries) pries
  FROM
  (
  SELECT
  cn.CargoNivel,
  CASE WHEN vc.CodCargoEncargo IS NOT NULL THEN vc.CodCargoEncargo ELSE vc.CodCargo END CodCargo,
  CASE WHEN vc.GradoEncargo IS NOT NULL THEN vc.GradoEncargo ELSE vc.Grado END Grado,
  e.Direccion,
  c.Ciudad,
  case " + this.Motor.CrearParam(cmd, "ReporteTipo") + @" when '1' then 0 when '2' then ci.codciudad end CodCiudadEmp, 
  case " + this.Motor.NombreParam("ReporteTipo") + @" when '1' then ' ' when '2' then ci.ciudad end CiudadEmp,
  vd.CodEmpleado,
  C01*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) sueba,
  C02*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) gstre,
  C03*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) bonse,
  C04*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) bonre,
  C05*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) bondi,
  C06*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) otrre,
  C07*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) hoext,
  C08*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) prian,
  C09*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) prina,
  C10*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) prise,
  C11*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) priva,
  C12*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) subal,
  C13*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) pritc,
  C14*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) prilo,
  C15*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) prico,
  C32*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) priri,
  C16*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) subtr,
  C17*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) invac,
  C18*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) otrse,
  C19*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) ecesa,
  C20*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) epens,
  C21*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) esalu,
  C22*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) eries,
  C23*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) sena,
  C24*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) icbf,
  C25*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) esap,
  C26*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) escue,
  C27*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) ccomp,
  C28*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) pcesa,
  C29*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) ppens,
  C30*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) psalu,
  C31*(CASE l.ClaseConcepto WHEN 'RI' THEN Valor*(-1) ELSE Valor END) pries
  FROM
  Liquidacion_TCL l,
  VinculacionDet_TPP vd,
  VinculacionCargoEmpresa_VIPP vc,
  CargoNivel_TPP cn,
  PivConcepto_TCL pc,
  Empresa_TPP e,
  Ciudad_TH c,
  Ciudad_TH ci
  WHERE
  vd.NumVinculacion = l.NumVinculacion
  AND vd.VinculacionDet = l.VinculacionDet
  AND vc.NumVinculacion = vd.NumVinculacion
  AND vc.VinculacionDet = vd.VinculacionDet
  AND cn.CodCargoNivel = CASE WHEN vc.CodCargoNivelEncargo IS NOT NULL THEN vc.CodCargoNivelEncargo ELSE vc.CodCargoNivel END
  AND l.CodConcepto = pc.CodConcepto
  AND c.CodCiudad = e.CodCiudad
  AND ci.codciudad = vd.codciudadubicacionlaboral
  AND e.CodEmpresa = 1
  AND pc.PivConceptoGrupo = 'CGRINFORME'
  AND l.CodNomina between " + this.Motor.CrearParam(cmd, "LiquidacionIni") + @" AND " + this.Motor.CrearParam(cmd, "LiquidacionFin") + @" 
  AND ci.codciudad between " + this.Motor.CrearParam(cmd, "CiudadIni") + @" AND " + this.Motor.CrearParam(cmd, "CiudadFin") + @" 
  AND EXISTS (
  SELECT 'X' FROM EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p 
  WHERE 
  e.CodEsquema = vd.CodEsquema
  AND p.CodProcedencia = l.CodProcedencia
  AND e.CodEsquemaGrupo = " + this.Motor.CrearParam(cmd, "Esquemas") + @" 
  AND p.CodGrupoProcedencia = " + this.Motor.CrearParam(cmd, "Procedencias") + @" 
  )
  ) Detalle
  GROUP BY 
  CargoNivel,
  CodCargo,
  Grado,
  Direccion,
  Ciudad,
  CodCiudadEmp,
  CiudadEmp
  ORDER BY 
  CodCiudadEmp, CargoNivel, CodCargo, Grado ";

                        // Parameters are taken from the XML by position (0 to 6), so the request's
                        // Param nodes must follow this order: schema group, provenance group,
                        // first and last payroll, first and last city, report type.
                        this.Motor.ValorParam(cmd, "Esquemas", this.ResultadoParametro(0));
                        this.Motor.ValorParam(cmd, "Procedencias", this.ResultadoParametro(1));
                        this.Motor.ValorParam(cmd, "LiquidacionIni", this.ResultadoParametro(2));
                        this.Motor.ValorParam(cmd, "LiquidacionFin", this.ResultadoParametro(3));
                        this.Motor.ValorParam(cmd, "CiudadIni", this.ResultadoParametro(4));
                        this.Motor.ValorParam(cmd, "CiudadFin", this.ResultadoParametro(5));
                        this.Motor.ValorParam(cmd, "ReporteTipo", this.ResultadoParametro(6));

                        // Timeout in seconds; the default command timeout would be too short for
                        // an aggregation over the whole liquidation table.
                        cmd.CommandTimeout = 1000;

                        using (IDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                Contador = Contador + 1;

                                // Progress is reported on the first row and then on every 500th,
                                // e.g. rows 1, 500, 1000, so status writes stay few on large
                                // results.
                                if (Contador == 1 || Contador % 500 == 0)
                                {
                                    this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + Contador.ToString());
                                }

                                // The same builder is reused for every row, so it is cleared
                                // before each line is assembled.
                                Linea.Clear();
                                // Columns 0 to 6 are the grouping fields and the employee count,
                                // written as text without formatting.
                                Linea.Append(dr.GetValue(0)?.ToString() + c);                                                           // 0
                                Linea.Append(dr.GetValue(1)?.ToString() + c);                                                           // 1
                                Linea.Append(dr.GetValue(2)?.ToString() + c);                                                           // 2
                                Linea.Append(dr.GetValue(3)?.ToString() + c);                                                           // 3
                                Linea.Append(dr.GetValue(4)?.ToString() + c);                                                           // 4
                                Linea.Append(dr.GetValue(5)?.ToString() + c);                                                           // 5
                                Linea.Append(dr.GetValue(6)?.ToString() + c);                                                           // 6
                                // Columns 7 to 38 are the summed amounts. decimal.Truncate drops
                                // the fraction toward zero, so 1234.99 is written as 1234 and
                                // -10.5 as -10.
                                Linea.Append(decimal.Truncate(dr.GetDecimal(7)).ToString() + c);                                        // 7
                                Linea.Append(decimal.Truncate(dr.GetDecimal(8)).ToString() + c);                                        // 8
                                Linea.Append(decimal.Truncate(dr.GetDecimal(9)).ToString() + c);                                        // 9
                                Linea.Append(decimal.Truncate(dr.GetDecimal(10)).ToString() + c);                                       // 10
                                Linea.Append(decimal.Truncate(dr.GetDecimal(11)).ToString() + c);                                       // 11
                                Linea.Append(decimal.Truncate(dr.GetDecimal(12)).ToString() + c);                                       // 12
                                Linea.Append(decimal.Truncate(dr.GetDecimal(13)).ToString() + c);                                       // 13
                                Linea.Append(decimal.Truncate(dr.GetDecimal(14)).ToString() + c);                                       // 14
                                Linea.Append(decimal.Truncate(dr.GetDecimal(15)).ToString() + c);                                       // 15
                                Linea.Append(decimal.Truncate(dr.GetDecimal(16)).ToString() + c);                                       // 16
                                Linea.Append(decimal.Truncate(dr.GetDecimal(17)).ToString() + c);                                       // 17
                                Linea.Append(decimal.Truncate(dr.GetDecimal(18)).ToString() + c);                                       // 18
                                Linea.Append(decimal.Truncate(dr.GetDecimal(19)).ToString() + c);                                       // 19
                                Linea.Append(decimal.Truncate(dr.GetDecimal(20)).ToString() + c);                                       // 20
                                Linea.Append(decimal.Truncate(dr.GetDecimal(21)).ToString() + c);                                       // 21
                                Linea.Append(decimal.Truncate(dr.GetDecimal(22)).ToString() + c);                                       // 22
                                Linea.Append(decimal.Truncate(dr.GetDecimal(23)).ToString() + c);                                       // 23
                                Linea.Append(decimal.Truncate(dr.GetDecimal(24)).ToString() + c);                                       // 24
                                Linea.Append(decimal.Truncate(dr.GetDecimal(25)).ToString() + c);                                       // 25
                                Linea.Append(decimal.Truncate(dr.GetDecimal(26)).ToString() + c);                                       // 26
                                Linea.Append(decimal.Truncate(dr.GetDecimal(27)).ToString() + c);                                       // 27
                                Linea.Append(decimal.Truncate(dr.GetDecimal(28)).ToString() + c);                                       // 28
                                Linea.Append(decimal.Truncate(dr.GetDecimal(29)).ToString() + c);                                       // 29
                                Linea.Append(decimal.Truncate(dr.GetDecimal(30)).ToString() + c);                                       // 30
                                Linea.Append(decimal.Truncate(dr.GetDecimal(31)).ToString() + c);                                       // 31
                                Linea.Append(decimal.Truncate(dr.GetDecimal(32)).ToString() + c);                                       // 32
                                Linea.Append(decimal.Truncate(dr.GetDecimal(33)).ToString() + c);                                       // 33
                                Linea.Append(decimal.Truncate(dr.GetDecimal(34)).ToString() + c);                                       // 34
                                Linea.Append(decimal.Truncate(dr.GetDecimal(35)).ToString() + c);                                       // 35
                                Linea.Append(decimal.Truncate(dr.GetDecimal(36)).ToString() + c);                                       // 36
                                Linea.Append(decimal.Truncate(dr.GetDecimal(37)).ToString() + c);                                       // 37
                                // The last amount is written without a separator, matching the
                                // header's final column.
                                Linea.Append(decimal.Truncate(dr.GetDecimal(38)));                                                      // 38

                                // The helper returns the builder to use, so Linea is reassigned
                                // rather than assumed to be changed in place.
                                if (this.bCterEspeciales)
                                    Linea = this.prcHerramientas.ReemplazarCaracteresEspeciales(Linea);

                                // Receives the current reader row before the line is written, so
                                // it must run while the reader is still on this row.
                                this.prcHerramientas.GenerarNodoGuia(dr);

                                this.prcHerramientas.EscribirLinea(Linea, true, false, 0);
                            }
                        }
                    }
                    
                    // Runs only after the reader and command are disposed. The file is finished
                    // before it is inserted as TXT, and the request is marked Terminado only after
                    // the insert succeeds.
                    this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    this.prcHerramientas.TerminarGeneracionArchivo();

                    this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    this.prcHerramientas.InsertarArchivoPlano(this.bArchivoBase, CodPeticion, "TXT", null);

                    this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception e)
            {
                // Logs the exception and stores its full text as the request's Error status; it is
                // not rethrown, so the caller returns normally.
                UtilHG.EventoCatch(e);
                this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // cnBD is null if CrearConnection failed, and it may already be closed by the
                // using block, so both are checked before closing.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Must be called before Ejecutar. It stores the request data used by the query and the
        /// file helpers, then marks the request as starting.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;

            // Replaces the PeticionBD created in the constructor, so status updates from here on
            // use a fresh instance.
            this.bdPeticion = new PeticionBD(this.Motor);
            this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        #region Utilidades

        /// <summary>
        /// Loads sParamXML, takes the first PeticionReporte element and the Param node at iIndex
        /// under its Params child, and returns that node's Valor. When TipoDato is "F", Valor is
        /// parsed as a DateTime in the exact format yyyy/MM/dd; otherwise it is returned as a
        /// string. If iIndex is past the last Param, the indexer yields null and the next call
        /// throws NullReferenceException, which Ejecutar catches and turns into an Error status.
        /// </summary>
        object ResultadoParametro(int iIndex)
        {
            decimal lCoPa;
            object lVaPa;
            string lTiDa;

            XmlDocument lXMLParams = new XmlDocument();
            lXMLParams.LoadXml(this.sParamXML);

            XmlNode lParamsPrin = lXMLParams.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xnListaParams = lParamsPrin.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // decimal.Parse throws FormatException on a non-numeric Cod, which makes Ejecutar fail
            // the request even though only Valor is returned.
            lCoPa = decimal.Parse(xnListaParams.SelectSingleNode("Cod").InnerText);
            lTiDa = xnListaParams.SelectSingleNode("TipoDato").InnerText.ToString();

            if (lTiDa == "F")
                lVaPa = DateTime.ParseExact(xnListaParams.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                lVaPa = xnListaParams.SelectSingleNode("Valor").InnerText.ToString();

            return lVaPa;
        }

        #endregion

        #endregion
    }
}
