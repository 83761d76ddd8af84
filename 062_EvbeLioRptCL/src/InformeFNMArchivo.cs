/*
 * Builds a flat text file for a report request by querying payroll data for each employee and
 * writing one delimited line per row through HerramientasReportes, while PeticionBD records the
 * request's status. Two classes do this: InformeFNMArchivo writes comma-separated lines from one
 * query. InformeFNMArchivoV2 first writes an alert listing the period's payrolls whose process
 * state is not 'H', then writes semicolon-separated detail lines. Both need Inicializar before
 * Ejecutar, because Inicializar stores the request XML, request code and flags that Ejecutar
 * reads. Ejecutar opens a connection, starts the file, streams rows, finishes and stores the file,
 * then marks the request finished; an exception instead marks the request as Error with the
 * exception text and is not rethrown.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Data.SqlTypes;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Comma-separated variant: one query whose SQL does most of the work, including the period
    /// year and month, and a loop that writes twenty fields per row.
    /// </summary>
    public class InformeFNMArchivo : BaseBD, IArchivosPLanos {

        #region Constantes
        #endregion

        #region Atributos
        /// <summary>
        /// Starts, fills, finishes and stores the generated file; inicializarGeneracionArchivo must
        /// come before any EscribirLinea, and TerminarGeneracionArchivo before
        /// InsertarArchivoPlano.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field as well as the using variable, so the finally block can close it when an
        /// exception leaves Ejecutar early.
        /// </summary>
        IDbConnection cnBD;

        /// <summary>
        /// Writes status changes for the request identified by CodPeticion.
        /// </summary>
        PeticionBD bdPeticion;
       /// <summary>
       /// Request code set by Inicializar; it stays zero until then, so status updates would target
       /// code 0.
       /// </summary>
       long CodPeticion;
       /// <summary>
       /// When true, each line goes through ReemplazarCaracteresEspeciales before it is written.
       /// </summary>
       bool bCterEspeciales;
       /// <summary>
       /// Passed to both inicializarGeneracionArchivo and InsertarArchivoPlano.
       /// </summary>
       bool bArchivoBase;
      /// <summary>
      /// Request XML holding the report parameters; ResultadoParametro parses it on every call, so
      /// Inicializar must set it first, and the empty default makes LoadXml throw.
      /// </summary>
      string sParamXML = "";
        #endregion

        #region Constructor
        /// <summary>
        /// Builds the helpers from the Motor held by BaseBD; Inicializar later replaces bdPeticion
        /// with a new one on the same Motor.
        /// </summary>
        public InformeFNMArchivo(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
         bdPeticion = new PeticionBD(Motor);
      }
        #endregion

        #region Metodos Generados

        /// <summary>
        /// Ignores its argument and runs the plain overload, so the export can be started by
        /// delegates that pass one object.
        /// </summary>
        public void Ejecutar(object o)
        {
         Ejecutar();
        }
     /// <summary>
     /// Runs the whole export in order: open the connection, start the file, query, write one line
     /// per row, finish and store the file, then mark the request Terminado.
     /// </summary>
     public void Ejecutar()
        {
         string strNombreArchivo = "InformeFNMArchivo";
         string strNombreTipoDoc = "InformeFNM";
         System.Text.StringBuilder bArchivo = new StringBuilder();
            string separador = ",";
            // INGRESOS minus DEDUCCIONES for the current row, recomputed on each row.
            decimal Diferencia = 0;
            try
            {
                // The chained assignment also stores the connection in cnBD for the finally block.
                using (IDbConnection cn = cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // Must run before the first EscribirLinea so the file exists to receive lines.
                    prcHerramientas.inicializarGeneracionArchivo(strNombreArchivo, strNombreTipoDoc, bArchivoBase);

                    using (IDbCommand cm = Motor.CrearCommand())
                    {
                     // The outer SELECT fixes the column order read by index below: 17 is
                     // DEDUCCIONES, 18 FACTORES, 19 INGRESOS. Periodo supplies the year
                     // (characters 1-4), the month (characters 5-6) and a prefix match on
                     // CODNOMINA; CentroCosto is also a prefix match. The NOT EXISTS drops a row
                     // when the same employee has another liquidated linkage in the period and
                     // scheme group with a later company entry date or start date, so only the
                     // latest linkage remains. Each parameter is created with CrearParam at its
                     // first use and reused with NombreParam.
                     cm.CommandText = 
@"
SELECT 
 CODDEPARTAMENTO,CODCIUDAD,CIUDAD,
            CODDANE,CENTROCOSTO,RECURSOS,
            ANNO,MES,CODTIPODOCUMENTO,
            NUMDOCUMENTO,APELLIDOS,NOMBRES,
            DIAS,GRADO,BASICO,
            INGRESOSA,INGRESOSB,DEDUCCIONES,
            FACTORES,INGRESOS from
            (
            SELECT  
             DISTINCT TO_CHAR(FB.CODDEPARTAMENTO) AS CODDEPARTAMENTO,
             LPAD(NVL(SUBSTR('000'||TO_CHAR(FB.CODCIUDAD),-3),'0'),3,'0') AS CODCIUDAD,
             TRIM(FB.CIUDAD) AS CIUDAD, TRIM(FB.CODALTERNO) AS CODDANE, 
             TRIM(FB.CENTROCOSTO) AS CENTROCOSTO, FB.CODAREA AS RECURSOS, 
             SUBSTR(" + Motor.CrearParam(cm, "Periodo") + @",1,4) AS ANNO, 
             SUBSTR(" + Motor.NombreParam("Periodo") + @",5,2) AS MES,
             FB.CODTIPODOCUMENTO AS CODTIPODOCUMENTO, 
             FB.NUMDOCUMENTO AS NUMDOCUMENTO, FB.APELLIDOS AS APELLIDOS, 
             FB.NOMBRES AS NOMBRES, 
             FONDONALMAGISTERIOVALOR_FRCL(FB.CODEMPLEADO," + Motor.NombreParam("Periodo") + "," + Motor.CrearParam(cm, "Procedencias") + @",'DIASS',1) AS DIAS, 
             FB.GRADO AS GRADO, 
             FB.BASICO AS BASICO, 
             FONDONALMAGISTERIOVALOR_FRCL(FB.CODEMPLEADO," + Motor.NombreParam("Periodo") + "," + Motor.NombreParam("Procedencias") + @",'INBS2',1) AS INGRESOSA, 
             FONDONALMAGISTERIOVALOR_FRCL(FB.CODEMPLEADO," + Motor.NombreParam("Periodo") + "," + Motor.NombreParam("Procedencias") + @",'INGCE',1) AS INGRESOSB, 
             FONDONALMAGISTERIOVALOR_FRCL(FB.CODEMPLEADO," + Motor.NombreParam("Periodo") + "," + Motor.NombreParam("Procedencias") + @",'D',2) AS DEDUCCIONES, 
             FACTORESFDOMAGISTERIO_FRCL(FB.CODEMPLEADO," + Motor.NombreParam("Periodo") + "," + Motor.NombreParam("Procedencias") + @") AS FACTORES, 
             FONDONALMAGISTERIOVALOR_FRCL(FB.CODEMPLEADO," + Motor.NombreParam("Periodo") + "," + Motor.NombreParam("Procedencias") + @",'I',2) AS INGRESOS	
            FROM 
             FONDONALMAGISTERIOBASICO_VRCL FB, 
             LIQUIDACIONBASE_TCL LIQ
            WHERE 
             FB.NUMVINCULACION=LIQ.NUMVINCULACION AND
             FB.VINCULACIONDET=LIQ.VINCULACIONDET AND 
             LIQ.CODNOMINA like " + Motor.NombreParam("Periodo") + "||'%' AND FB.CODCENTROCOSTO LIKE " + Motor.CrearParam(cm, "CentroCosto") +
            "||'%' AND EXISTS(SELECT 'X' FROM ESQUEMAGRUPODET_TCL E WHERE E.CODESQUEMA=FB.CODESQUEMA AND " +
             "E.CODESQUEMAGRUPO=" + Motor.CrearParam(cm, "Esquemas") + ") " +
          "AND NOT EXISTS " +
             "( SELECT 'X' FROM FONDONALMAGISTERIOBASICO_VRCL F, LIQUIDACIONBASE_TCL LB " +
              "WHERE F.NUMVINCULACION=LB.NUMVINCULACION AND F.VINCULACIONDET=LB.VINCULACIONDET " +
              "AND F.CODEMPLEADO=FB.CODEMPLEADO AND LB.CODNOMINA like " + Motor.NombreParam("Periodo") + 
              "||'%' AND (F.FECHAINGRESOEMPRESA > FB.FECHAINGRESOEMPRESA OR F.FECHAINI > FB.FECHAINI) " +
              "AND EXISTS(SELECT * FROM ESQUEMAGRUPODET_TCL Es WHERE Es.CODESQUEMA=F.CODESQUEMA" +
              " AND ES.CODESQUEMAGRUPO=" + Motor.NombreParam("Esquemas") + ")) )";

                      // Parameter order in the request XML for this class is 0 Periodo, 1
                      // CentroCosto, 2 Esquemas, 3 Procedencias; InformeFNMArchivoV2 reads its
                      // parameters in a different order.
                      Motor.ValorParam (cm, "Periodo", ResultadoParametro(0));
                      Motor.ValorParam (cm, "CentroCosto", ResultadoParametro(1));
                      Motor.ValorParam (cm, "Esquemas", ResultadoParametro(2));
                      Motor.ValorParam (cm, "Procedencias", ResultadoParametro(3));
                      // CrearCommand is called here without the connection, so the connection is
                      // attached before execution.
                      cm.Connection = cnBD;

                      using (IDataReader dr = cm.ExecuteReader())
                       {
                      while (dr.Read()) 
                         {
                            // Worked example: INGRESOS 1500000 and DEDUCCIONES 300000 give
                            // 1200000, which is written as 1200000.00. Both values are parsed from
                            // their text form, so an empty value makes decimal.Parse throw, and
                            // the catch block then ends the export.
                            Diferencia = decimal.Parse(dr.GetValue(19).ToString()) - decimal.Parse(dr.GetValue(17).ToString()); 
                            // Clears the builder so each row starts from an empty line.
                            bArchivo.Remove(0, bArchivo.Length);
                            // Columns 0 to 13 are copied as text, each followed by a comma.
                            bArchivo.Append(dr.GetValue(0) != null ? dr.GetValue(0).ToString() + separador : separador);
                            bArchivo.Append(dr.GetValue(1) != null ? dr.GetValue(1).ToString() + separador : separador);
                            bArchivo.Append(dr.GetValue(2) != null ? dr.GetValue(2).ToString() + separador : separador);
                            bArchivo.Append(dr.GetValue(3) != null ? dr.GetValue(3).ToString() + separador : separador);
                            bArchivo.Append(dr.GetValue(4) != null ? dr.GetValue(4).ToString() + separador : separador);
                            bArchivo.Append(dr.GetValue(5) != null ? dr.GetValue(5).ToString() + separador : separador);
                            bArchivo.Append(dr.GetValue(6) != null ? dr.GetValue(6).ToString() + separador : separador);
                            bArchivo.Append(dr.GetValue(7) != null ? dr.GetValue(7).ToString() + separador : separador);
                            bArchivo.Append(dr.GetValue(8) != null ? dr.GetValue(8).ToString() + separador : separador);
                            bArchivo.Append(dr.GetValue(9) != null ? dr.GetValue(9).ToString() + separador : separador);
                            bArchivo.Append(dr.GetValue(10) != null ? dr.GetValue(10).ToString() + separador : separador);
                            bArchivo.Append(dr.GetValue(11) != null ? dr.GetValue(11).ToString() + separador : separador);
                            bArchivo.Append(dr.GetValue(12) != null ? dr.GetValue(12).ToString() + separador : separador);
                            bArchivo.Append(dr.GetValue(13) != null ? dr.GetValue(13).ToString() + separador : separador);
                            // Columns 14 to 17 get a literal .00 appended after the value's text,
                            // before the comma.
                            bArchivo.Append(dr.GetValue(14) != null ? dr.GetValue(14).ToString() + ".00" + separador : separador);
                            bArchivo.Append(dr.GetValue(15) != null ? dr.GetValue(15).ToString() + ".00" + separador : separador);
                            bArchivo.Append(dr.GetValue(16) != null ? dr.GetValue(16).ToString() + ".00" + separador : separador);
                            bArchivo.Append(dr.GetValue(17) != null ? dr.GetValue(17).ToString() + ".00" + separador : separador);
                            // The computed difference takes the place of INGRESOS, which is not
                            // written on its own.
                            bArchivo.Append(Diferencia.ToString() + ".00" + separador);
                            // FACTORES ends the line with no trailing comma.
                            bArchivo.Append(dr.GetValue(18));

                            // The helper returns a builder that replaces bArchivo; the next row
                            // clears whichever builder it returned.
                            if (bCterEspeciales) bArchivo = prcHerramientas.ReemplazarCaracteresEspeciales(bArchivo);
                            // Called while the reader is positioned on the current row, before the
                            // line is written.
                            prcHerramientas.GenerarNodoGuia(dr);
                            prcHerramientas.EscribirLinea(bArchivo, true, false, 0);
                            }
                     }
                  }
                        // Runs after the reader and command are disposed but while the connection
                        // is still open. The file must be finished before it is stored, and the
                        // request is marked Terminado only after both steps succeed.
                        prcHerramientas.TerminarGeneracionArchivo();
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
            }
         catch (Exception ex)
         {
            // Errors are logged and recorded on the request instead of being rethrown, so callers
            // see a failure only through the request state.
            UtilHG.EventoCatch(ex);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
         }
         finally { if (cnBD != null && cnBD.State == System.Data.ConnectionState.Open) cnBD.Close(); }
        }

        /// <summary>
        /// Must be called before Ejecutar: it stores the request XML, the request code and the
        /// flags, creates a fresh PeticionBD and marks the request as in process with the message
        /// Iniciando.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
         sParamXML = ParamXML;
         CodPeticion = pCodPeticion; CterEspeciales = CterEspeciales; ArchivoBase = ArchivoBase;
         bCterEspeciales = CterEspeciales; bArchivoBase = ArchivoBase;
         bdPeticion = new PeticionBD(Motor);
         bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        #endregion
        /// <summary>
        /// Reads the parameter at zero-based position iIndex from PeticionReporte/Params/Param in
        /// sParamXML, parsing the XML again on every call. A TipoDato of F makes the value a
        /// DateTime parsed with the format yyyy/MM/dd; any other type returns the raw text. An
        /// index past the last Param gives a null node, so the next access throws, and the caller's
        /// catch turns that into an Error state.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
         decimal CodParam;
         object Valor;
         string TipoDato;
         XmlDocument xdPeticiones = new System.Xml.XmlDocument();

         xdPeticiones.LoadXml(sParamXML);
         XmlNode xnParams = xdPeticiones.GetElementsByTagName("PeticionReporte")[0];
         XmlNode parametro = xnParams.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
         // Cod must parse as a decimal, otherwise the call throws before Valor is read.
         CodParam = decimal.Parse(parametro.SelectSingleNode("Cod").InnerText);
         TipoDato = parametro.SelectSingleNode("TipoDato").InnerText.ToString();
         if (TipoDato == "F") Valor = DateTime.ParseExact(parametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
         else Valor = parametro.SelectSingleNode("Valor").InnerText.ToString();
         return Valor;
        }
    }

/// <summary>
/// Semicolon-separated variant: it writes an alert first, then runs a detail query that computes
/// the amounts in SQL, while the names, year and month are assembled in C#. Its request parameters
/// are 0 Periodo, 1 Esquemas, 2 Campo22 and 3 CentroCosto.
/// </summary>
public class InformeFNMArchivoV2 : BaseBD, IArchivosPLanos {

        #region Constantes
        #endregion

        #region Atributos
        HerramientasReportes prcHerramientas;
        IDbConnection cnBD;

        PeticionBD bdPeticion;
       long CodPeticion;
       bool bCterEspeciales;
       bool bArchivoBase;
       string sParamXML = "";
       /// <summary>
       /// Funcion supplies Decode and Substr for the detail lines.
       /// </summary>
       UtilHG Funcion; UtilRptBD Util;

        #endregion

        #region Constructor

        /// <summary>
        /// Same setup as InformeFNMArchivo, plus the UtilHG and UtilRptBD helpers.
        /// </summary>
        public InformeFNMArchivoV2(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }
        #endregion

        #region Metodos Generados

        /// <summary>
        /// Ignores its argument, as in InformeFNMArchivo.
        /// </summary>
        public void Ejecutar(object o)
        {
         Ejecutar();
        }

        /// <summary>
        /// Two passes on one connection: the period's payrolls that are not in state H become the
        /// alert, then the detail query writes one line per row, storing progress on the request
        /// every 500 rows.
        /// </summary>
        public void Ejecutar()
        {
         string strNombreArchivo = "InformeFNMArchivo";
         string strNombreTipoDoc = "InformeFNM";
         System.Text.StringBuilder bArchivo = new StringBuilder();
         decimal TotalArchivoPlano = 0;
         // Row counter used only for the progress messages.
         decimal iRegistros = 0;
         // Stays true until the first alert row, so only that row gets the leading text.
         bool bSuccess = true;
         string sSeparador = ";";
         string sPeriodo, sApellidos, sNombres;
			int Campo22;

				try
            {
               using (IDbConnection cn = cnBD = Motor.CrearConnection())
               {
                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(strNombreArchivo, strNombreTipoDoc, bArchivoBase);
                    
                    // Sacamos las nóminas que están en proceso para mostrar una alerta
                    sPeriodo = ResultadoParametro(0).ToString();
                    // Must be an integer, or int.Parse throws and the request ends in Error; the
                    // number is written into the SQL text as a literal, not bound as a parameter.
                    Campo22 = int.Parse(ResultadoParametro(2).ToString());
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso encabezado");
                    using (IDbCommand cmAlerta = Motor.CrearCommand(cnBD))
                    {
                       // The prefix match on the period comes from the % added to the value below,
                       // not from the SQL text as in the first class.
                       cmAlerta.CommandText = "select codnomina from PROCESOLIQUIDACION_TCL where codnomina like " + Motor.CrearParam(cmAlerta, "Periodo") + " and estado <> 'H'";
                       Motor.ValorParam(cmAlerta, "Periodo", sPeriodo + "%");
                       using (IDataReader drAlerta = cmAlerta.ExecuteReader())
                       {
                            while (drAlerta.Read())
                            {
                             // Each write sends only the new fragment: the first row writes the
                             // heading with its payroll code, and later rows write a comma and the
                             // next code.
                             bArchivo.Clear();
                             if (bSuccess) {
                                bArchivo.Append("Existen Nominas En PROCESO o BLOQUEADAS en este periodo: " + drAlerta.GetValue(0).ToString());
                                bSuccess = false;
                             }
                             else
                             {
                                bArchivo.Append(", " + drAlerta.GetValue(0).ToString());
                             }
                                prcHerramientas.GenerarNodoGuia(drAlerta);
                                // Fragments are written with false as the second argument of
                                // EscribirLinea; the empty write after the loop uses true.
                                prcHerramientas.EscribirLinea(bArchivo, false, false, 0);
                            }
                            
                            bArchivo.Clear();
                            // Runs even when no payroll matched, so the output starts with at
                            // least this write of an empty builder.
                            prcHerramientas.EscribirLinea(bArchivo, true, false, 0);
                       }
                    }
                    
                    // Sacamos el archivo plano detalle
                    using (IDbCommand cm = Motor.CrearCommand(cnBD))
                    {
                     // Column order read by index below: 0-2 location, 3 codalterno, 4 dependency,
                     // 5 CodArea, 6-7 document, 8-11 name parts, 12 Dias, 13 GRADO2, 14 Basico,
                     // 15-22 amounts, 23 Factores. The dependency is the one returned by
                     // DependenciaGobiernaXTipo_FREO when present, otherwise the row's own. The
                     // grade is replaced by CodSalida when AliasNumeroDet_TH has an INFNMA_REPO
                     // entry for it. Worked example: TotalDevengado 2000000 and Deducciones 250000
                     // give ValorNetoPagado 1750000.
                     cm.CommandText = @"
 Select 
 DISTINCT
 c.CodDepartamento,
 c.CodCiudad,
 c.Ciudad,
 d2.codalterno,
 CASE WHEN d2.Dependencia IS NULL THEN d.Dependencia ELSE d2.Dependencia END Depend,
 vd.CodArea,
 e.CodTipoDocumento,
 e.NumDocumento,
 e.Apellido1,
 e.Apellido2,
 e.Nombre1,
 e.Nombre2,
 FondoNalMagisterioValor2_FRCL(e.CodEmpleado, " + Motor.CrearParam(cm, "PeriodoNomina") + "," + Campo22.ToString() + ", 'DIASL', 1," + Motor.CrearParam(cm, "Esquemas") +@" ) Dias,
 CASE WHEN ant.CODSALIDA is null then vd.Grado else ant.CODSALIDA end GRADO2,
vd.Basico,
				FondoNalMagisterioValor2_FRCL(e.CodEmpleado, " + Motor.NombreParam("PeriodoNomina") + "," + Campo22.ToString()+ @", 'FPMLIPSINRE', 3," + Motor.NombreParam("Esquemas") + @") PrevisionSocialIngresoR,
    FondoNalMagisterioValor2_FRCL(e.CodEmpleado, " + Motor.NombreParam("PeriodoNomina") + "," + Campo22.ToString()+ @", 'FPMTOTDEV', 3," + Motor.NombreParam("Esquemas") + @") -	FondoNalMagisterioValor2_FRCL(e.CodEmpleado, " + Motor.NombreParam("PeriodoNomina") + "," + Campo22.ToString()+ @", 'FPMBONDIF', 3," + Motor.NombreParam("Esquemas") + @") TotalDevSinBonificionDificil,
    FondoNalMagisterioValor2_FRCL(e.CodEmpleado, " + Motor.NombreParam("PeriodoNomina") + "," + Campo22.ToString()+ @", 'FPMTOTDEV', 3," + Motor.NombreParam("Esquemas") + ") TotalDevengado,"+ @"
    FondoNalMagisterioValor2_FRCL(e.CodEmpleado, " + Motor.NombreParam("PeriodoNomina") + "," + Campo22.ToString()+ @", 'FMPAD', 3," + Motor.NombreParam("Esquemas") + @") AporteDocente,
    FondoNalMagisterioValor2_FRCL(e.CodEmpleado, " + Motor.NombreParam("PeriodoNomina") + "," + Campo22.ToString()+ @", 'FMPAP', 3," + Motor.NombreParam("Esquemas") + ") AportePatronalSocial,"+ @"
    FondoNalMagisterioValor2_FRCL(e.CodEmpleado, " + Motor.NombreParam("PeriodoNomina") + "," + Campo22.ToString()+ @", 'FMPAPC', 3," + Motor.NombreParam("Esquemas") + @") AportePatronalCesantias,
    FondoNalMagisterioValor2_FRCL(e.CodEmpleado, " + Motor.NombreParam("PeriodoNomina") + "," + Campo22.ToString()+ @", 'D', 2," + Motor.NombreParam("Esquemas") + @") Deducciones,
     FondoNalMagisterioValor2_FRCL(e.CodEmpleado, " + Motor.NombreParam("PeriodoNomina") + "," + Campo22.ToString()+ @", 'FPMTOTDEV', 3," + Motor.NombreParam("Esquemas") + @") -	FondoNalMagisterioValor2_FRCL(e.CodEmpleado, " + Motor.NombreParam("PeriodoNomina") + "," + Campo22.ToString()+ @", 'D', 2," + Motor.NombreParam("Esquemas") + @") ValorNetoPagado,
    FactoresFDoMagisterio2_FRCL(e.CodEmpleado, " + Motor.NombreParam("PeriodoNomina") + "," + Campo22.ToString()+ "," + Motor.NombreParam("Esquemas") + @") Factores";
        // The filters keep only each linkage's highest CODNOMINA matching the period prefix. For
        // each employee they keep only the linkage with the latest company entry date among those
        // liquidated in that payroll within the scheme group.
        cm.CommandText += @"
 From 
    VINCULACIONDET_TPP VD 
    LEFT JOIN AliasNumeroDet_TH ant ON ant.CodEntrada=vd.Grado AND ant.CodAliasNumero='INFNMA_REPO',
    VINCULACION_TPP V,
    EMPLEADO_TPP E,
    CIUDAD_TH C,
    LIQUIDACIONBASE_TCL LB,
    Dependencia_TEO d 
    LEFT JOIN Dependencia_TEO d2 ON d2.CodDependencia = DependenciaGobiernaXTipo_FREO(d.CodDependencia, 1) 
 WHERE 
    V.NUMVINCULACION=VD.NUMVINCULACION 
 AND E.CODEMPLEADO=V.CODEMPLEADO 
 AND C.CODCIUDAD=VD.CODCIUDADUBICACIONLABORAL 
 AND VD.NUMVINCULACION=LB.NUMVINCULACION 
 AND VD.VINCULACIONDET=LB.VINCULACIONDET 
 And vd.CodCentroCosto like " + Motor.CrearParam(cm, "CentroCosto") + @"
 AND EXISTS( SELECT 'X' FROM ESQUEMAGRUPODET_TCL EG 
    WHERE EG.CODESQUEMA=VD.CODESQUEMA 
    AND EG.CODESQUEMAGRUPO= " + Motor.NombreParam("Esquemas") + @"
    ) 
 And lb.CodNomina like " + Motor.CrearParam(cm, "Periodo") + @"
 and d.CodDependencia =vd.CodDependencia 
 And lb.CodNomina = (select max(codnomina) from LiquidacionBase_TCL Where numvinculacion = v.numvinculacion and codnomina like " + Motor.CrearParam (cm, "Periodo") + " ) "+
 @"And v.FechaIngresoEmpresa = (select max(v2.FechaIngresoEmpresa) From Vinculacion_Tpp v2 
 							Inner Join VinculacionDet_TPP vd2 on vd2.NumVinculacion = v2.NumVinculacion 
							INNER JOIN LIQUIDACIONBASE_TCL ON LIQUIDACIONBASE_TCL.NUMVINCULACION = vd2.NUMVINCULACION AND
	LIQUIDACIONBASE_TCL.VINCULACIONDET = vd2.VINCULACIONDET 
 Where LIQUIDACIONBASE_TCL.CODNOMINA = lb.CODNOMINA AND
   v2.CodEmpleado = e.CodEmpleado 
      And Exists( Select 'X' From EsquemaGrupoDet_TCL EG 
      Where EG.CodEsquema = VD2.CodEsquema 
      And EG.CodEsquemaGrupo = " + Motor.NombreParam("Esquemas") + @"
       ) 
   ) "; ;
      

				// Periodo and CentroCosto get a trailing % for LIKE, while PeriodoNomina receives
				// the bare period for the SQL functions.
				Motor.ValorParam(cm, "Periodo", ResultadoParametro(0).ToString() + "%");
    			Motor.ValorParam(cm, "Esquemas", ResultadoParametro(1));
    			Motor.ValorParam(cm, "CentroCosto", ResultadoParametro(3).ToString() + "%");
    			Motor.ValorParam(cm, "PeriodoNomina", sPeriodo);
					// CommandTimeout is in seconds, so the query may run for up to 3000 seconds
					// before the provider aborts it.
					cm.CommandTimeout = 3000;
			
						using (IDataReader dr = cm.ExecuteReader())
						{
							while (dr.Read())
							{
							 iRegistros++;
							 // The counter is incremented first, so status updates land on rows
							 // 500, 1000, 1500 and so on.
							 if (iRegistros == 0 || iRegistros % 500 == 0)
								  bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iRegistros.ToString());

							 // Each name part is trimmed, joined by one space and trimmed again,
							 // so a missing second part leaves no stray space: A and an empty part
							 // give A.
							 sApellidos = (dr.GetValue(8).ToString().Trim() + " " + dr.GetValue(9).ToString().Trim()).Trim();
							 sNombres = (dr.GetValue(10).ToString().Trim() + " " + dr.GetValue(11).ToString().Trim()).Trim();

								bArchivo.Clear();
							 bArchivo.Append((dr.GetValue(0) != null ? dr.GetValue(0).ToString() + sSeparador : sSeparador)); //CodDepartamento
							 bArchivo.Append((dr.GetValue(1) != null ? dr.GetValue(1).ToString() + sSeparador : sSeparador)); //CodCiudad
							 bArchivo.Append((dr.GetValue(2) != null ? dr.GetValue(2).ToString() + sSeparador : sSeparador)); //Ciudad Reporta
							 // An empty codalterno is replaced by the fixed filler 999999999999.
							 if (dr.GetValue(3).ToString() != string.Empty && dr.GetValue(3) != null) //codAlterno
								 bArchivo.Append((dr.GetValue(3) != null ? dr.GetValue(3).ToString() + sSeparador : sSeparador));
							 else bArchivo.Append("999999999999" + sSeparador);

                // The dependency text is trimmed before writing.
                bArchivo.Append(dr.GetValue(4).ToString().Trim() + sSeparador);//Dependencia Reporta
								 // CodArea must parse as an integer; it is mapped through
								 // Funcion.Decode with the arguments 1, 8, 2, 3, 0 before writing.
								 bArchivo.Append(Funcion.Decode(int.Parse(dr.GetValue(5).ToString()), 1, 8, 2, 3, 0) + sSeparador);

							 // The year and month come from the period text through Funcion.Substr
							 // with starts 1 and 5, the same positions the SQL SUBSTR uses for
							 // ANNO and MES in InformeFNMArchivo.
							 bArchivo.Append(Funcion.Substr(sPeriodo, 1,4) + sSeparador);
							 bArchivo.Append(Funcion.Substr(sPeriodo, 5,2) + sSeparador);
					bArchivo.Append(dr.GetValue(6) != null ? dr.GetValue(6).ToString() + sSeparador : sSeparador);
					bArchivo.Append(dr.GetValue(7) != null ? dr.GetValue(7).ToString() + sSeparador : sSeparador);
							 bArchivo.Append(sApellidos + sSeparador);
							 bArchivo.Append(sNombres + sSeparador);
								
								// Dias and GRADO2 are copied as text.
								bArchivo.Append(dr.GetValue(12) != null ? dr.GetValue(12).ToString() + sSeparador: sSeparador);
								bArchivo.Append(dr.GetValue(13) != null ? dr.GetValue(13).ToString() + sSeparador : sSeparador);
								// Basico and the eight amount columns through ValorNetoPagado get
								// .00 appended after their text.
								bArchivo.Append(dr.GetValue(14) != null ? dr.GetValue(14).ToString() + ".00" + sSeparador : sSeparador);
								bArchivo.Append(dr.GetValue(15) != null ? dr.GetValue(15).ToString() + ".00" + sSeparador : sSeparador);
								bArchivo.Append(dr.GetValue(16) != null ? dr.GetValue(16).ToString() + ".00" + sSeparador : sSeparador);
								bArchivo.Append(dr.GetValue(17) != null ? dr.GetValue(17).ToString() + ".00" + sSeparador : sSeparador);
								bArchivo.Append(dr.GetValue(18) != null ? dr.GetValue(18).ToString() + ".00" + sSeparador : sSeparador);
                bArchivo.Append(dr.GetValue(19) != null ? dr.GetValue(19).ToString() + ".00" + sSeparador : sSeparador);
								bArchivo.Append(dr.GetValue(20) != null ? dr.GetValue(20).ToString() + ".00" + sSeparador : sSeparador);
								bArchivo.Append(dr.GetValue(21) != null ? dr.GetValue(21).ToString() + ".00" + sSeparador : sSeparador);
								bArchivo.Append(dr.GetValue(22) != null ? dr.GetValue(22).ToString() + ".00" + sSeparador : sSeparador);
								// Factores closes the line with no trailing separator, which gives
								// 24 fields per line.
								bArchivo.Append(dr.GetValue(23));
														
						 // Same special-character replacement and row-guide call as in the first
						 // class, in the same order.
						 if (bCterEspeciales) bArchivo = prcHerramientas.ReemplazarCaracteresEspeciales(bArchivo);
							 prcHerramientas.GenerarNodoGuia(dr);
						 prcHerramientas.EscribirLinea(bArchivo, true, false, 0);
					   }
					}
            }
                    
                // Each final step gets its own status message, so a request left in Proceso shows
                // which step it last reached.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                prcHerramientas.TerminarGeneracionArchivo();
            
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
            }
         }
            catch (Exception ex)
            {
                // As in the first class, failures are recorded on the request instead of being
                // thrown.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally { if (cnBD != null && cnBD.State == System.Data.ConnectionState.Open) cnBD.Close(); }
        }

        /// <summary>
        /// Writes Mensaje through EscribirLinea with the same arguments used for detail lines.
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            System.Text.StringBuilder builder = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(builder, true, false, 0);
        }

        /// <summary>
        /// Same contract as InformeFNMArchivo.Inicializar: call it before Ejecutar.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
         sParamXML = ParamXML;
         CodPeticion = pCodPeticion; CterEspeciales = CterEspeciales; ArchivoBase = ArchivoBase;
         bCterEspeciales = CterEspeciales; bArchivoBase = ArchivoBase;
         bdPeticion = new PeticionBD(Motor);
         bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        #endregion

        /// <summary>
        /// Same parsing as InformeFNMArchivo.ResultadoParametro; the class comment gives this
        /// class's parameter order.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
         decimal CodParam;
         object Valor;
         string TipoDato;
         XmlDocument xdPeticiones = new System.Xml.XmlDocument();

         xdPeticiones.LoadXml(sParamXML);
         XmlNode xnParams = xdPeticiones.GetElementsByTagName("PeticionReporte")[0];
         XmlNode parametro = xnParams.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
         CodParam = decimal.Parse(parametro.SelectSingleNode("Cod").InnerText);
         TipoDato = parametro.SelectSingleNode("TipoDato").InnerText.ToString();
         if (TipoDato == "F") Valor = DateTime.ParseExact(parametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
         else Valor = parametro.SelectSingleNode("Valor").InnerText.ToString();
         return Valor;
        }
    }
}
