/*
 * Builds a semicolon-separated flat file of salary increments for one request, with one line per
 * employee detail that changed during a given month. Inicializar stores the parameter XML, the
 * request code and two flags, and marks the request as in process. Ejecutar then opens a
 * connection and runs a single query whose Anio, Mes and Esquemas values ResultadoParametro reads
 * by position from that XML. Each row is written through HerramientasReportes, the finished file
 * is stored, and the request ends as Terminado, or as Error on any exception. Inicializar has to
 * run first, because sParamXML and CodPeticion are set only there.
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
  public class MENNominaArchivo5 : BaseBD, IArchivosPLanos
  {
    private HerramientasReportes prcHerramientas;
    private IDbConnection cnBD;
    private ReporteBD bdReporte;
    private PeticionBD bdPeticion;
    private long CodPeticion;
    /// <summary>
    /// bCterEspeciales decides whether each line passes through ReemplazarCaracteresEspeciales;
    /// bArchivoBase is handed to both file initialization and file insertion.
    /// </summary>
    private bool bCterEspeciales, bArchivoBase;
    private string sParamXML = "";

    /// <summary>Constructor.<para>Thread: NO aplica</para></summary>
    public MENNominaArchivo5 (Motor MotorBD) : base(MotorBD)
    {
      this.prcHerramientas = new HerramientasReportes(this.Motor);
      // Inicializar creates this object again, so the one used during Ejecutar is the later
      // instance.
      this.bdPeticion = new PeticionBD(this.Motor);
    }

    /// <summary>Interface.<para>Thread: NO aplica</para></summary>
    public void Ejecutar(Object o)
    {
      // The argument is ignored; the object parameter lets the method match a thread or pool
      // callback signature.
      Ejecutar();
    }

    /// <summary>Método que devuelve el resultado del reporte<para>Thread: Si aplica</para></summary>
    public void Ejecutar()
    {
      // sCaracterFinCampo goes between fields only, so a line of 14 values holds 13 separators.
      string sNombreArchivo = "MENNominaArchivo5", sCodReporte = "MENNominaArchivo5", sCaracterFinCampo = ";";
      // The value each EscribirLinea call returns becomes the index passed to the next call, so
      // numbering carries across rows.
      long lIndiceDetalles = 0; // Control para los indices del archivo detalle al cruzar con los formularios
      StringBuilder sbLinea = new StringBuilder();

      try
      {
        // Kept in a field so that the outer finally can check its state after the inner finally
        // has disposed it.
        this.cnBD = this.Motor.CrearConnection(); // No desechar la conexión
        try
		{
          cnBD.Open();
          // The output file is prepared before the query runs, so a failed query still leaves an
          // initialized but unfinished file.
          this.prcHerramientas.inicializarGeneracionArchivo(sNombreArchivo, sCodReporte, this.bArchivoBase);
          using (IDbCommand cmdReporte = this.Motor.CrearCommand())
          {
            // VDe is the latest detail of a vinculacion created within the month (novedad 5), and
            // VDeAnt is the latest earlier detail of that vinculacion, which supplies the previous
            // grade; a detail with no earlier one drops out. Mes is padded, so 3 becomes '03'; the
            // city becomes '000' when OrdenTerritorial is 'D' and otherwise the last three
            // characters of CodCiudad. Each parameter is created once with CrearParam and reused
            // by name elsewhere.
            cmdReporte.CommandText = 
                " Select " + Motor.CrearParam(cmdReporte, "Anio") + " Anio, " +
                "lpad(" + Motor.CrearParam(cmdReporte, "Mes") + ",2,'0') as mes, " +
                "lpad(Ciu.CodDepartamento,2,'0') as coddepartamento,  " +
                "decode(E.OrdenTerritorial,'D','000',substr(Ciu.CodCiudad,-3)) CodCiudad, " +
                "AliasNumero_FRTH('R16606TIPODOC',Emp.CodTipoDocumento) CodTipoDocumento,  " +
                "Emp.NumDocumento,  " +
                "Car.CodCargoTipo Cargo, " +
                "VDeAnt.Grado GradoAnterior,  " +
                "VDe.Grado GradoActual, " +
                "VDe.NumeroActoAdministrativo, " +
                "to_Char(VDe.FechaIni,'dd/mm/yyyy') FechaEfecto, " +
                "VrIncrementoRes166A5_FRTH(VDe.NumVinculacion,to_date('01/'||" + Motor.NombreParam("Mes") + "||'/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy'),'ASSAL') IncSalarios, " +
                "VrIncrementoRes166A5_FRTH(VDe.NumVinculacion,to_date('01/'||" + Motor.NombreParam("Mes") + "||'/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy'),'ASAPO') IncAportesPatr, " +
                "VrIncrementoRes166A5_FRTH(VDe.NumVinculacion,to_date('01/'||" + Motor.NombreParam("Mes") + "||'/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy'),'ASPAR') IncAportesPara " +
                "From " +
                "Ciudad_TH Ciu, " +
                "Empresa_TPP E, " +
                "VinculacionDet_TPP VDe, " +
                "VinculacionDet_TPP VDeAnt, " +
                "Empleado_TPP Emp, " +
                "CargoEmpresa_TPP CEm, " +
                "Cargo_TPP Car " +
                "Where   " +
                "Emp.CodEmpleado = VDe.CodEmpleado " +
                "And VDeAnt.NumVinculacion = VDe.NumVinculacion " +
                "And CEm.CodCargoEmpresa = VDe.CodCargoEmpresa " +
                "And Car.CodCargo = CEm.CodCargo " +
                "And Ciu.CodCiudad = E.CodCiudad " +
                "And Exists(  Select * From EsquemaGrupoDet_TCL d  Where d.CodEsquema = VDe.CodEsquema  And d.CodEsquemaGrupo = " + Motor.CrearParam(cmdReporte, "Esquemas") + ") " +
                "And VDe.FechaIni = (  Select max(v2.FechaIni) From VinculacionDet_TPP v2  Where v2.NumVinculacion = VDe.NumVinculacion  " +
                "And to_date(to_Char(v2.FechaCreacion,'yyyymmdd'),'yyyymmdd') between to_date('01/'||" + Motor.NombreParam("Mes") + "||'/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy') " +
                "And last_day(to_date('01/'||" + Motor.NombreParam("Mes") + "||'/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy'))  " +
                "And v2.CodVinculacionNovedad = 5) " +
                "And VDeAnt.FechaIni = (  Select max(v3.FechaIni) From VinculacionDet_TPP v3  Where v3.NumVinculacion = VDe.NumVinculacion  And v3.FechaIni < VDe.FechaIni)";
            // XML parameters are positional: 0 is the year, 1 the month and 2 the scheme group;
            // each call parses the whole XML again.
            Motor.ValorParam(cmdReporte, "Anio", this.ResultadoParametro(0));
            Motor.ValorParam(cmdReporte, "Mes", this.ResultadoParametro(1));
            Motor.ValorParam(cmdReporte, "Esquemas", this.ResultadoParametro(2));
            cmdReporte.Connection = cnBD;
            using (IDataReader drReporte = cmdReporte.ExecuteReader())
            {
              while (drReporte.Read())
              {
                // One builder is cleared and reused for every row.
                sbLinea.Clear();
                sbLinea.Append(drReporte.GetValue(0) + sCaracterFinCampo); // Año liquidacion
                sbLinea.Append(drReporte.GetValue(1) + sCaracterFinCampo); // Mes liquidacion
                sbLinea.Append(drReporte.GetValue(2) + sCaracterFinCampo); // Cod Dpto
                sbLinea.Append(drReporte.GetValue(3) + sCaracterFinCampo); // Cod Mun/Esta
                sbLinea.Append(drReporte.GetValue(4) + sCaracterFinCampo); // Tipo Doc
                sbLinea.Append(drReporte.GetValue(5) + sCaracterFinCampo); // Num Doc
                sbLinea.Append(drReporte.GetValue(6) + sCaracterFinCampo); // Cod cargo
                sbLinea.Append(drReporte.GetValue(7) + sCaracterFinCampo); // Grado Ant
                sbLinea.Append(drReporte.GetValue(8) + sCaracterFinCampo); // Grado Act
                sbLinea.Append(drReporte.GetValue(9) + sCaracterFinCampo); // Resolucion
                sbLinea.Append(drReporte.GetValue(10) + sCaracterFinCampo); // Fecha Ini Resoucion
                sbLinea.Append(drReporte.GetValue(11) + sCaracterFinCampo); // Vlr IncSAlareales
                sbLinea.Append(drReporte.GetValue(12) + sCaracterFinCampo); // Vlr IncAport
                // The last field has no trailing separator.
                sbLinea.Append(drReporte.GetValue(13)); // Vlr IncAPara
                // The replacement returns a builder, which is reassigned, so later steps use the
                // replaced text.
                if (this.bCterEspeciales) { sbLinea = this.prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea); }
                // The guide node is built from the current reader row before that row's line is
                // written.
                this.prcHerramientas.GenerarNodoGuia(drReporte);
                lIndiceDetalles = this.prcHerramientas.EscribirLinea(sbLinea, true, false, lIndiceDetalles);
              }
            }
					}
          // Reached only after every row is read; the file is finished, then stored, then the
          // request is marked done, in that order.
          this.prcHerramientas.TerminarGeneracionArchivo();
          this.prcHerramientas.InsertarArchivoPlano(this.bArchivoBase, CodPeticion, "TXT", null); // Insertar el Archivo plano generado en BD
          this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
        }
        finally
        {
          // Runs even when the query fails, before control reaches the catch below.
          cnBD.Dispose(); // Desechar (Cerrar) la conexión
        }
      }
      catch (Exception ex)
      {
        EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
        // The full exception text, including the stack, is saved as the request's status message.
        this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
      }
      finally
      {
        // Closes the connection only if it is still open at this point.
        if (this.cnBD != null && this.cnBD.State == System.Data.ConnectionState.Open)
          this.cnBD.Close();
      }
    }

    /// <summary>Método Inicializador de Parametros del Proceso Genérico.<para>Thread: Si aplica</para></summary>
    public void  Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
    {
      // Stored raw and parsed again on each ResultadoParametro call.
      this.sParamXML = ParamXML;
      this.CodPeticion = pCodPeticion;
      // Parametros Específicos
      this.bCterEspeciales = CterEspeciales;
		  this.bArchivoBase = ArchivoBase;
      // Bitacora de Peticion
      this.bdPeticion = new PeticionBD(this.Motor);
      // The status change happens at initialization, before any work starts.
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
      // Uses the first PeticionReporte element in the document.
      XmlNode ndRepo = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
      // XmlNodeList returns null for an index past the last Param, and the next line then throws a
      // NullReferenceException, which Ejecutar records as an Error.
      XmlNode nd = ndRepo.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
      iColCod = decimal.Parse(nd.SelectSingleNode("Cod").InnerText);
      sTipoDato = nd.SelectSingleNode("TipoDato").InnerText.ToString();
      // Type "F" values are parsed as dates in the exact yyyy/MM/dd form and fail otherwise; every
      // other type is returned as its text.
      if (sTipoDato == "F")
        drVal = DateTime.ParseExact(nd.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
      else
        drVal = nd.SelectSingleNode("Valor").InnerText.ToString();
      return drVal;
    }

  }
}
