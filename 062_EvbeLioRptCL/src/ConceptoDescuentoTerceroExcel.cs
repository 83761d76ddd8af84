/*
 * Builds a report of payroll deduction concepts, one line per third party, concept and employee,
 * and stores it against a report request. Inicializar must run before Ejecutar, because it sets
 * the request code, the parameter XML, the flags and the deserialized PeticionReporte that
 * Ejecutar reads. Ejecutar writes a header and one separated line per query row through
 * HerramientasReportes. It then stores the result as XLSX or CSV and keeps the request status
 * current through PeticionBD.
 */
using System;
using System.Linq;
using System.Text;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System.Data;
using System.Xml;
using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.CL
{
  public class ConceptoDescuentoTerceroExcel : BaseBD, IArchivosPLanos
  {
    #region "Variables globales"
    HerramientasReportes prcHerramientas;
    IDbConnection cnBD;
    PeticionBD bdPeticion;

    #endregion
    #region "Propiedades"
    /// <summary>
    /// Joins every column and is also turned into a char by char.Parse for the XLSX conversion, so
    /// it must be exactly one character or that step throws.
    /// </summary>
    public string sSeparador = ";";
    long CodPeticion;
    bool bCterEspeciales, bArchivoBase;
    StringBuilder sbLinea;
    string sParamXML = "";
    /// <summary>
    /// Changed only by ConteoPorEmpleado, which counts how often the employee code changes between
    /// calls.
    /// </summary>
    decimal dEmpleadoAnterior = 0, dContador = 0;
    #endregion
    UtilHG Funcion;
    PeticionReporte oPeticionReporte;

    #region "Inicialización"
    public ConceptoDescuentoTerceroExcel(Motor MotorBD)
      : base(MotorBD)
    {
      prcHerramientas = new HerramientasReportes(Motor);
      bdPeticion = new PeticionBD(Motor);
      Funcion = new UtilHG();

    }
    /// <summary>
    /// Ignores its argument and runs the report, a shape that fits thread or thread-pool start
    /// callbacks.
    /// </summary>
    public void Ejecutar(object o)
    {
      Ejecutar();
    }
    #endregion
    public void Ejecutar()
    {
      IDbCommand cmd;
      IDataReader dr;
      string sFormatoArchivo = "";

      string sClase = "ConceptoDescuentoTerceroExcel", sFuncion = "ConceptoDescuentoTerceroExcel";
      decimal iContadorRegistros = 0;

      try
      {
        // Depends on Inicializar having run: without it oPeticionReporte is null, the next
        // statements throw, and the catch block records the request as Error.
        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

        using (cnBD = Motor.CrearConnection())
        {
          sFormatoArchivo = oPeticionReporte.Formato;

          cnBD.Open();

          // Opens the output that EscribirLinea appends to; TerminarGeneracionArchivo closes it
          // only when rows were written.
          prcHerramientas.inicializarGeneracionArchivo(sClase, sFuncion, bArchivoBase);
          sbLinea = new System.Text.StringBuilder();
          #region "sbLinea"
          // The 14 header names follow the column order used when each row is built; every column,
          // including the last, is followed by the separator. CEDULA is filled from CODEMPLEADO.
          sbLinea.Append("TERCERO" + sSeparador);
          sbLinea.Append("NIT" + sSeparador);
          sbLinea.Append("DV" + sSeparador);
          sbLinea.Append("CODCONCEPTO" + sSeparador);
          sbLinea.Append("CONCEPTO" + sSeparador);
          sbLinea.Append("CEDULA" + sSeparador);
          sbLinea.Append("NOMBRE1" + sSeparador);
          sbLinea.Append("NOMBRE2" + sSeparador);
          sbLinea.Append("APELLIDO1" + sSeparador);
          sbLinea.Append("APELLIDO2" + sSeparador);
          sbLinea.Append("AREA" + sSeparador);
          sbLinea.Append("REGIMEN_SALARIAL" + sSeparador);
          sbLinea.Append("VALOR" + sSeparador);
          sbLinea.Append("CODNOMINA" + sSeparador);
          #endregion
          prcHerramientas.EscribirLinea(sbLinea, true, false, 0);

          cmd = Motor.CrearCommand(cnBD);
          try
          {
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso...");

            // Sums VALOR for deductions only (TIPOCONCEPTO 'D'). The left join keeps liquidations
            // without a third party, which leave TERCERO, NIT and DV blank. CentroCosto is matched
            // as a prefix, using the acting cost center when one is set. Area 99 selects every
            // area. The employee range is inclusive.
            cmd.CommandText = "SELECT T.TERCERO,  T.NIT,  T.DV,  L.CODCONCEPTO,  C.CONCEPTO,  V.CODEMPLEADO,  EM.Nombre1,  EM.Nombre2,  EM.Apellido1,  EM.Apellido2,  A.AREA AS AREA,  E.ESQUEMA REGIMEN_SALARIAL, SUM(L.VALOR) AS VALOR,  L.CODNOMINA " +
              " FROM LIQUIDACION_TCL L left join TERCEROS_TCL T ON L.CODTERCERO = T.CODTERCERO,  CONCEPTO_TCL C,  VINCULACION_VIPP V,  EMPLEADO_TPP EM,  VINCULACIONDET_TPP D,  AREA_TPP A,   ESQUEMA_TCL E,  ESQUEMAGRUPODET_TCL ESQ,  PROCESOLIQUIDACION_TCL P " +
              " WHERE L.CODCONCEPTO = C.CODCONCEPTO AND  L.NUMVINCULACION = V.NUMVINCULACION AND   V.NUMVINCULACION = D.NUMVINCULACION AND  EM.CODEMPLEADO = V.CODEMPLEADO AND  ESQ.CODESQUEMA = E.CODESQUEMA " +
              " AND  ESQ.CODESQUEMAGRUPO = " + Motor.CrearParam(cmd, "REGIMEN_SALARIAL") +
              " AND EM.CODEMPLEADO = L.CODEMPLEADO AND  L.VINCULACIONDET = D.VINCULACIONDET AND  A.CODAREA = D.CODAREA AND  L.CODESQUEMA = E.CODESQUEMA AND  L.CODNOMINA = P.CODNOMINA " +
              "AND  L.CODNOMINA = " + Motor.CrearParam(cmd, "codNomina") +
              " AND L.TIPOCONCEPTO = 'D' " +
              " AND EXISTS (SELECT 'X' FROM GrupoProcedenciaDet_TCL p WHERE p.CodProcedencia = l.CodProcedencia AND p.CodGrupoProcedencia = " + Motor.CrearParam(cmd, "Procedencias") + ") " +
              " AND (CASE WHEN D.CODCENTROCOSTOENCARGO IS NULL THEN D.CODCENTROCOSTO ELSE D.CODCENTROCOSTOENCARGO END) LIKE " + Motor.CrearParam(cmd, "CentroCosto") + " " + Motor.Sql.Concat() + " '%'" +
              " AND D.CODAREA = (CASE WHEN " + Motor.CrearParam(cmd, "Area") + " = 99 THEN D.CODAREA ELSE " + Motor.Sql.ConvNumber(Motor.NombreParam("Area")) + " END)" +
              " AND L.CODEMPLEADO BETWEEN " + Motor.CrearParam(cmd, "CodEmpleadoIni") + " AND " + Motor.CrearParam(cmd, "CodEmpleadoFin") +
              " GROUP BY  T.TERCERO, T.NIT, T.DV, L.CODCONCEPTO, C.CONCEPTO, V.CODEMPLEADO,  EM.Nombre1,  EM.Nombre2,  EM.Apellido1,  EM.Apellido2,  A.AREA,  E.ESQUEMA, L.CODNOMINA " +
              " ORDER BY T.TERCERO, T.NIT, T.DV, L.CODCONCEPTO, C.CONCEPTO, V.CODEMPLEADO";

            // Names are matched by position to ResultadoParametro indexes 0 to 6, so the Param
            // elements in the XML must come in this same order. With fewer than seven, the lookup
            // fails.
            string[] vsParamEntrada = { "REGIMEN_SALARIAL", "Procedencias", "CentroCosto", "Area", "CodEmpleadoIni", "CodEmpleadoFin", "codNomina" };
            // Each ResultadoParametro call parses the whole parameter XML again.
            object[] vsValorEntrada = { ResultadoParametro(0), ResultadoParametro(1), ResultadoParametro(2), ResultadoParametro(3), ResultadoParametro(4).ToString(), ResultadoParametro(5), ResultadoParametro(6) };

            // establece los valores de los parámetros
            for (int i = 0; i <= vsParamEntrada.GetUpperBound(0); i++)
            {
              Motor.ValorParam(cmd, vsParamEntrada[i], vsValorEntrada[i]);
            }

            // IDbCommand timeouts are in seconds, so this allows about 2.8 hours.
            cmd.CommandTimeout = 10000;

            using (dr = cmd.ExecuteReader())
            {
              while (dr.Read())
              {
                sbLinea.Clear();
                iContadorRegistros = iContadorRegistros + 1;

                // Reports progress on the first row and on every 500th row (500, 1000, ...) to
                // keep status writes few.
                if (iContadorRegistros == 1 || iContadorRegistros % 500 == 0)
                  bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Fila: " + iContadorRegistros);

                #region "Construir Linea"
                sbLinea.Append(dr["TERCERO"].ToString() + sSeparador);
                sbLinea.Append(dr["NIT"].ToString() + sSeparador);
                sbLinea.Append(dr["DV"].ToString() + sSeparador);
                sbLinea.Append(dr["CODCONCEPTO"].ToString() + sSeparador);
                sbLinea.Append(dr["CONCEPTO"].ToString() + sSeparador);
                sbLinea.Append(dr["CODEMPLEADO"].ToString() + sSeparador);
                sbLinea.Append(dr["NOMBRE1"].ToString() + sSeparador);
                sbLinea.Append(dr["NOMBRE2"].ToString() + sSeparador);
                sbLinea.Append(dr["APELLIDO1"].ToString() + sSeparador);
                sbLinea.Append(dr["APELLIDO2"].ToString() + sSeparador);
                sbLinea.Append(dr["AREA"].ToString() + sSeparador);
                sbLinea.Append(dr["REGIMEN_SALARIAL"].ToString() + sSeparador);
                // Drops the fraction toward zero, so 1234.99 becomes 1234 and -5.7 becomes -5.
                sbLinea.Append(Math.Truncate(decimal.Parse(dr["VALOR"].ToString())).ToString() + sSeparador);
                sbLinea.Append(dr["CODNOMINA"].ToString() + sSeparador);

                #endregion

                // Uses the builder that is returned, since the helper may hand back a different
                // instance.
                if (bCterEspeciales)
                  sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
              }
            }
          }
          finally
          {
            cmd.Dispose();
          }

          // When no rows match, no file is finished or stored, but the request is still marked
          // Terminado below.
          if (iContadorRegistros > 0)
          {
            prcHerramientas.TerminarGeneracionArchivo();
            // The format comparison ignores case. XLSX converts the text file using the separator
            // character; any other format is stored as CSV.
            if (sFormatoArchivo.ToUpper() == "XLSX")
            {
              char cseparador = char.Parse(sSeparador);
              string sGUARCHIVO = prcHerramientas.TextToExcel(cseparador, sClase, "Datos");
              prcHerramientas.InsertarArchivo(bArchivoBase, CodPeticion, sGUARCHIVO);
            }
            else
            {
              prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "CSV", null);
            }

          }

          bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
        }
      }
      catch (Exception e)
      {
        // The full exception text, stack trace included, becomes the request status message.
        UtilHG.EventoCatch(e);
        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
      }
      finally
      {
        if (cnBD != null && cnBD.State == ConnectionState.Open)
          cnBD.Close();
      }
    }
    /// <summary>
    /// Must be called before Ejecutar, because it supplies every value the report depends on. It
    /// also recreates bdPeticion and marks the request as started.
    /// </summary>
    public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
    {
      sParamXML = ParamXML;
      CodPeticion = pCodPeticion;
      bCterEspeciales = CterEspeciales;
      bArchivoBase = ArchivoBase;
      bdPeticion = new PeticionBD(Motor);

      oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);

      bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
    }
    /// <summary>
    /// Reads the first PeticionReporte element and returns the Valor of the iIndex-th Param under
    /// Params. Cod must parse as a decimal or the call throws. TipoDato "F" yields a DateTime in
    /// the exact form yyyy/MM/dd; any other type yields the raw text.
    /// </summary>
    private object ResultadoParametro(int iIndex)
    {
      decimal _iCod;
      object ovValor;
      string sTipoU;
      XmlDocument xmlDoc = new XmlDocument();
      xmlDoc.LoadXml(sParamXML);
      XmlNode xn = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
      XmlNode ParamXML = xn.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

      _iCod = decimal.Parse(ParamXML.SelectSingleNode("Cod").InnerText);
      sTipoU = ParamXML.SelectSingleNode("TipoDato").InnerText.ToString();

      if (sTipoU == "F")
        ovValor = DateTime.ParseExact(ParamXML.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
      else
        ovValor = ParamXML.SelectSingleNode("Valor").InnerText.ToString();

      return ovValor;
    }

    /// <summary>
    /// Counts changes of employee code, not distinct codes. The sequence 10, 10, 12, 10 gives 3, so
    /// it only equals the distinct count on sorted input. A first code of 0 is not counted because
    /// the previous code starts at 0.
    /// </summary>
    public void ConteoPorEmpleado(decimal EmpleadoActual)
    {
      if (dEmpleadoAnterior != EmpleadoActual)
      {
        dEmpleadoAnterior = EmpleadoActual;
        dContador = dContador + 1;
      }
    }
  }
}
