/*
 * Produces the same semicolon-separated salary-increment flat file, but its query reads
 * liquidation rows with concept ASCEN for the requested month, and code lookups and formatting
 * happen in C# per row. Inicializar stores the XML, request code and flags and marks the request
 * as in process. Ejecutar reads year and month through ResultadoParametro, runs the query, reports
 * progress every 500 rows, writes each line through HerramientasReportes, then stores the file and
 * finishes the request. Any exception ends the request in Error.
 */
using System;
using System.Text;
using System.Data;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
  /// <summary> MEN - Archivo Nomina  // Reporte MEN Nomina Archivo 5 - Incremento Salarial</summary>
  public class MENNominaArchivo5V2 : BaseBD, IArchivosPLanos
  {
    private HerramientasReportes prcHerramientas;
    private IDbConnection cnBD;
    private PeticionBD bdPeticion;
    /// <summary>
    /// Funcion supplies the padding, Decode and Substr helpers; Util supplies the AliasNumero code
    /// translation.
    /// </summary>
    private EVROLIN.HG.Comun.UtilHG Funcion; 
    private EVROLIN.HG.BD.UtilRptBD Util;
    private long CodPeticion;
    private bool bCterEspeciales, bArchivoBase;
    private string sParamXML = "";

    /// <summary>Constructor.<para>Thread: NO aplica</para></summary>
    public MENNominaArchivo5V2 (Motor MotorBD) : base(MotorBD)
    {
      this.prcHerramientas = new HerramientasReportes(this.Motor);
      this.bdPeticion = new PeticionBD(this.Motor);
      this.Funcion = new EVROLIN.HG.Comun.UtilHG();
      this.Util=new EVROLIN.HG.BD.UtilRptBD(Motor);
    }

    /// <summary>Interface.<para>Thread: NO aplica</para></summary>
    public void Ejecutar(Object o)
    {
      Ejecutar();
    }

    /// <summary>Método que devuelve el resultado del reporte<para>Thread: Si aplica</para></summary>
    public void Ejecutar()
    {
      // The file name and report code are the same values used by the non-V2 report.
      string sNombreArchivo = "MENNominaArchivo5", sCodReporte = "MENNominaArchivo5", sCaracterFinCampo = ";";
      StringBuilder sbLinea;
      int iAnno, iMes;
      // Counts every row read, including the rows skipped later for having no date.
      decimal decRegistros = 0;

      try
      {
        this.cnBD = this.Motor.CrearConnection(); // No desechar la conexión
        try
		    {
          cnBD.Open();
          this.prcHerramientas.inicializarGeneracionArchivo(sNombreArchivo, sCodReporte, this.bArchivoBase);

          // Both values must parse as integers, or a FormatException ends the request in Error.
          iAnno = Int32.Parse(ResultadoParametro(0).ToString());
          iMes = Int32.Parse(ResultadoParametro(1).ToString());
          // The command is created already bound to the open connection.
          using (IDbCommand cmdReporte = this.Motor.CrearCommand(cnBD))
          {            
            // The period is matched as a codnomina prefix: year 2024 and month 3 give LIKE
            // '202403%'. Both parts come from parsed integers, so only digits reach the SQL text.
            // The company is fixed to 1, and grade history is joined by employee and current
            // grade.
            cmdReporte.CommandText = 
                @"SELECT  ci.CodDepartamento,  ep.OrdenTerritorial,  e.CodTipoDocumento,  e.NumDocumento,  c.CodCargoTipo,  eh.CodGradoAnterior,  eh.Grado,  eh.NumResolucion,  eh.fechaini, " +
                Motor.Sql.Owner() + " VLRCONCXCODNOMINA_FRH(vd.NumVinculacion,lq.codnomina ,'ASSAL') IncSalarios, " +
                Motor.Sql.Owner() + " VLRCONCXCODNOMINA_FRH(vd.NumVinculacion,lq.codnomina ,'ASAPO') IncAportesPatr, " +
                Motor.Sql.Owner() + " VLRCONCXCODNOMINA_FRH(vd.NumVinculacion,lq.codnomina ,'ASPAR') IncAportesPara, " +
                @" ci.CodCiudad " +
                @" FROM  " +
                @"Ciudad_TH ci, " +
                @"empleado_tpp e, " +
                @"Vinculacion_TPP v, " +
                @"VinculacionDet_TPP vd, " +
                @"Liquidacion_Tcl lq, " +
                @"empresa_tpp  ep," +
                @"CargoEmpresa_TPP ce, " +
                @"Cargo_TPP c, " +
                @"escalafonhistoria_tge eh " +
                @"WHERE " +
                @"e.codempleado = v.codempleado " +
                @"and vd.numvinculacion = v.numvinculacion " +
                @"and vd.numvinculacion = lq.numvinculacion " +
                @"and vd.vinculaciondet = lq.vinculaciondet " +
                @"and vd.codempleado = eh.codempleado " +
                @"and vd.grado = eh.grado " +
                @"AND vd.CodCargoEmpresa = ce.CodCargoEmpresa " +
                @"AND c.CodCargo = ce.CodCargo " +
                @"AND ci.CodCiudad = ep.CodCiudad " +
                @"AND ep.CodEmpresa = 1 " +
                @"AND lq.codnomina LIKE '" + iAnno.ToString() + Funcion.LPad(iMes.ToString(), 2, '0') + "%' AND lq.codconcepto = 'ASCEN'";
            using (IDataReader drReporte = cmdReporte.ExecuteReader())
            {
              while (drReporte.Read())
              {
                  decRegistros += 1;
                  // Progress is written on rows 1, 500, 1000 and so on.
                  if (decRegistros == 1 || decRegistros % 500 == 0)
                      bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + decRegistros.ToString());
                  
                  sbLinea = new StringBuilder();
                  sbLinea.Append(iAnno.ToString() + sCaracterFinCampo); // Año liquidacion
                  sbLinea.Append(Funcion.LPad(iMes.ToString(), 2, '0') + sCaracterFinCampo); // Mes liquidacion
                  sbLinea.Append(Funcion.LPad(drReporte.GetValue(0).ToString(), 2, '0') + sCaracterFinCampo); // Cod Dpto
                  // "D" maps to "000"; otherwise the last three characters of CodCiudad (column
                  // 12) are used.
                  sbLinea.Append(Funcion.Decode(drReporte.GetValue(1).ToString(), 
                    new object[] { "D", "000", Funcion.Substr(drReporte.GetValue(12).ToString(), -3) }) + sCaracterFinCampo); // Cod Mun/Esta
                  sbLinea.Append(Util.AliasNumero("R16606TIPODOC", drReporte.GetValue(2).ToString(), "") + sCaracterFinCampo); // Tipo Doc
                  sbLinea.Append(drReporte.GetValue(3) + sCaracterFinCampo); // Num Doc
                  sbLinea.Append(drReporte.GetValue(4) + sCaracterFinCampo); // Cod cargo
                  // Both grade columns are translated through the MENAR5_HGRADO alias table.
                  sbLinea.Append(Util.AliasNumero("MENAR5_HGRADO", drReporte.GetValue(5).ToString(),"") + sCaracterFinCampo); // Grado Ant
                  sbLinea.Append(Util.AliasNumero("MENAR5_HGRADO", drReporte.GetValue(6).ToString(), "") + sCaracterFinCampo); // Grado Act
                  sbLinea.Append(drReporte.GetValue(7) + sCaracterFinCampo); // Resolucion
                  // A row with an empty fechaini writes nothing, and its partially built line is
                  // dropped.
                  if (drReporte.GetValue(8).ToString() == "")
                  {
                  }
                  else
                  {
                      // The stored date is parsed from its text form with the current culture,
                      // then written as dd/MM/yyyy.
                      sbLinea.Append(DateTime.Parse(drReporte.GetValue(8).ToString()).ToString("dd/MM/yyyy") + sCaracterFinCampo); // Fecha Ini Resoucion
                      sbLinea.Append(drReporte.GetValue(9) + sCaracterFinCampo); // Vlr IncSAlareales
                      sbLinea.Append(drReporte.GetValue(10) + sCaracterFinCampo); // Vlr IncAport
                      sbLinea.Append(drReporte.GetValue(11)); // Vlr IncAPara
                      if (this.bCterEspeciales) { sbLinea = this.prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea); }
                      this.prcHerramientas.GenerarNodoGuia(drReporte);
                      // The index is always 0 and the return value is not kept.
                      this.prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                  }
                
              }
            }
					}
          this.prcHerramientas.TerminarGeneracionArchivo();
          this.prcHerramientas.InsertarArchivoPlano(this.bArchivoBase, CodPeticion, "TXT", null); // Insertar el Archivo plano generado en BD
          this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
        }
        finally
        {
          cnBD.Dispose(); // Desechar (Cerrar) la conexión
        }
      }
      catch (ApplicationException aex)
      {
        EVROLIN.HG.Comun.UtilHG.EventoCatch(aex);
        // Application exceptions record only their message; every other exception records its full
        // text below.
        this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, aex.Message);
      }
      catch (Exception ex)
      {
        EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
        this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
      }
      finally
      {
        if (this.cnBD != null && this.cnBD.State == System.Data.ConnectionState.Open)
          this.cnBD.Close();
      }
    }

    /// <summary>Método Inicializador de Parametros del Proceso Genérico.<para>Thread: Si aplica</para></summary>
    public void  Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
    {
      this.sParamXML = ParamXML;
      this.CodPeticion = pCodPeticion;
      this.bCterEspeciales = CterEspeciales;
      this.bArchivoBase = ArchivoBase;
      this.bdPeticion = new PeticionBD(this.Motor);
      // Marks the request as in process as soon as parameters are set.
      this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
    }

    /// <summary> Metodo Privado para obtener parámetros obtenidos de Xml<para>Thread: Si aplica</para></summary>
    private object ResultadoParametro(int iIndex)
    {
      decimal iColCod = 0;
      object drVal;
      string sTipoDato;
      // Valores del objeto Parametro en el Xml del Reporte
      XmlDocument xmlDoc = new XmlDocument();
      xmlDoc.LoadXml(this.sParamXML);
      XmlNode ndRepo = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
      // An index past the last Param gives null, so the next line throws.
      XmlNode nd = ndRepo.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
      iColCod = decimal.Parse(nd.SelectSingleNode("Cod").InnerText);
      sTipoDato = nd.SelectSingleNode("TipoDato").InnerText.ToString();
      // "F" values must match yyyy/MM/dd exactly; every other type comes back as text.
      if (sTipoDato == "F")
        drVal = DateTime.ParseExact(nd.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
      else
        drVal = nd.SelectSingleNode("Valor").InnerText.ToString();
      return drVal;
    }

  }
}
