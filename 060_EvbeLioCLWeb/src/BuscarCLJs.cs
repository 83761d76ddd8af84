/*
 * Builds client-side script for lookup popups, and the onclick text that opens them for this
 * module's lookup sources. Buscar returns one script block with a shared flag and three functions.
 * Two of them open Buscar.aspx in a window named 'Buscar', passing the table, columns, condition
 * and target control ids in the query string. AsignarBuscar writes the chosen code and description
 * back into those controls. Each other static method picks a lookup source, sometimes with
 * explicit code and description columns, and hands it to BuscarJs.BuscarIl or
 * BuscarJs.BuscarConPostBackIl for the onclick text. Two of them first assemble SQL filter text.
 */
using System.Web.UI;
using EVROLIN.HG.BD;
using  EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;

namespace EvbeLio.CL.Web
{
    /// <summary>
    /// Clase para el manejo de la tabla BuscarJs
    /// </summary>
    /// <remarks>
    /// Nombre del Archivo BuscarCLJs.cs
    /// Nombre del Programa CL.Modelo.Web/BuscarJs.aspx
    /// Descripcion Especificacion de los Campos
    /// </remarks>
    public class BuscarCLJs
    {

        #region Buscar
        /// <summary>
        /// Returns the whole script wrapped between Scripts.Encabezado() and Scripts.Pie(). The
        /// global bBuscarPostBack is the only state the functions share: Buscar clears it and
        /// BuscarConPostBack sets it, so whichever opener ran last decides whether AsignarBuscar
        /// posts back. Both openers return false, which cancels the default action when used as an
        /// onclick handler. Both reuse the window name 'Buscar', so a second lookup loads into the
        /// same popup. AsignarBuscar fills the description control before the code control, and
        /// only when the flag is set calls __doPostBack with the code control's id as target and an
        /// empty argument.
        /// </summary>
        public static string Buscar()
        {
            string Js;
            Js = Scripts.Encabezado() +
            "var bBuscarPostBack=false;" +
            @"function Buscar(Tabla,ColumnaCodigo,ColumnaDescripcion,Condicion,ObjCodigo,ObjDescripcion)
{
bBuscarPostBack=false;
  var s='Buscar.aspx?Tabla='+Tabla+'&ColumnaCodigo='+ColumnaCodigo+'&ColumnaDescripcion='+ColumnaDescripcion+'&Condicion='+Condicion+'&ObjCodigo='+ObjCodigo+'&ObjDescripcion='+ObjDescripcion;
  popup = window.open(s,'Buscar','resizable,scrollbars=1,width=650,height=500,left=100,top=100,modal=yes');
  return (false);
}

function BuscarConPostBack(Tabla,ColumnaCodigo,ColumnaDescripcion,Condicion,ObjCodigo,ObjDescripcion)
{
bBuscarPostBack=true;
  var s='Buscar.aspx?Tabla='+Tabla+'&ColumnaCodigo='+ColumnaCodigo+'&ColumnaDescripcion='+ColumnaDescripcion+'&Condicion='+Condicion+'&ObjCodigo='+ObjCodigo+'&ObjDescripcion='+ObjDescripcion;
  popup = window.open(s,'Buscar','resizable,scrollbars=1,width=650,height=500,left=100,top=100,modal=yes');
  return (false);
}

function AsignarBuscar(ObjCodigo,ObjDescripcion,ValorCodigo,ValorDescripcion)
{
 document.getElementById(ObjDescripcion).value=ValorDescripcion;
 document.getElementById(ObjCodigo).value=ValorCodigo;
 if(bBuscarPostBack)
   __doPostBack(ObjCodigo,'');
}

" + Scripts.Pie();
            return Js;
        }
        #endregion

        #region CLApoyo
        /// <summary>
        /// Each wrapper below returns the onclick text for one lookup source. They differ only in
        /// the source name, the code and description column names, the condition they pass, and
        /// which of the two BuscarJs methods they call. Wrappers that give only a source name pass
        /// empty strings for both columns and the condition.
        /// </summary>
        public static string BuscarColeccionConceptoIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarIl("CLColeccionConcepto", "", "", "", ObjCodigo, ObjDescripcion);
        }
        public static string BuscarConceptoIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarIl("CLConcepto", "", "", "", ObjCodigo, ObjDescripcion);
        }
        public static string BuscarConceptoNovedadActivaTipoNIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarIl("CLConceptoNovedadActivaTipoN", "", "", "", ObjCodigo, ObjDescripcion);
        }
        public static string BuscarConceptoNovedadActivaIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarConPostBackIl("CLConceptoNovedadActiva", "", "", "", ObjCodigo, ObjDescripcion);
        }
        public static string BuscarConceptoNovedadActivaConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarConPostBackIl("CLConceptoNovedadActiva", "", "", "", ObjCodigo, ObjDescripcion);
        }
        public static string BuscarConceptoConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarConPostBackIl("CLConcepto", "", "", "", ObjCodigo, ObjDescripcion);
        }


        /// <summary>
        /// Forwards the caller's Condicion together with the INCREMENTOTIPO_TCL code and
        /// description columns, using the postback variant.
        /// </summary>
        public static string BuscarIncrementoTipoConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarConPostBackIl("INCREMENTOTIPO_TCL", "CODINCREMENTOTIPO", "INCREMENTOTIPO", Condicion, ObjCodigo, ObjDescripcion);
        }
        /// <summary>
        /// Same table and columns as the postback version above, but an empty string is passed as
        /// the condition.
        /// </summary>
        public static string BuscarIncrementoTipoSinPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarIl("INCREMENTOTIPO_TCL", "CODINCREMENTOTIPO", "INCREMENTOTIPO","", ObjCodigo, ObjDescripcion);
        }
        public static string BuscarIncrementoSinPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarIl("INCREMENTO_TCL", "CODINCREMENTO", "INCREMENTO", "", ObjCodigo, ObjDescripcion);
        }
        public static string BuscarDominioIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarIl("CLDominio", "", "", "", ObjCodigo, ObjDescripcion);
        }
        public static string BuscarVinculacionIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            // Vinculacion_VIPP is looked up by NumVinculacion with the caller's condition; the
            // postback version further down passes the same arguments.
            return BuscarJs.BuscarIl("Vinculacion_VIPP", "NumVinculacion", "Vinculacion", Condicion, ObjCodigo, ObjDescripcion);
        }
        public static string BuscarDiagnosticoTipoIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarIl("CLDiagnosticoTipo","","","", ObjCodigo, ObjDescripcion);
        }
        public static string BuscarReglaValidacionIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarIl("CLReglaValidacion", "", "", "", ObjCodigo, ObjDescripcion);
        }
        
        public static string BuscarUnidadNovedadIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarIl("CLUnidadNovedad", "", "", "",ObjCodigo,ObjDescripcion);
        }
        public static string BuscarTercerosIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarIl("CLTerceros", "", "", "", ObjCodigo, ObjDescripcion);
        }

        public static string BuscarJuzgadosIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarIl("CLJuzgados", "", "", "", ObjCodigo, ObjDescripcion);
        }


        public static string BuscarVariableIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarIl("CLVariable", "", "", "", ObjCodigo, ObjDescripcion);
        }

        public static string BuscarConceptoGrupoIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            // ConceptoGrupo_TCL is looked up by CodConceptoGrupo with the caller's condition; the
            // next method passes the same arguments to the postback variant.
            return BuscarJs.BuscarIl("ConceptoGrupo_TCL", "CodConceptoGrupo", "ConceptoGrupo", Condicion, ObjCodigo, ObjDescripcion);
        }
        public static string BuscarConceptoGrupoConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarConPostBackIl("ConceptoGrupo_TCL", "CodConceptoGrupo", "ConceptoGrupo", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarEmpleadoConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarConPostBackIl("EMPLEADO", "", "", "", ObjCodigo, ObjDescripcion);
        }

        public static string BuscarVinculacionConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarConPostBackIl("Vinculacion_VIPP", "NumVinculacion", "Vinculacion", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarCentroCostoConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarConPostBackIl("CENTROCOSTO", "", "", "", ObjCodigo, ObjDescripcion);
        }

        public static string BuscarAreaConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarConPostBackIl("AREA_TPP", "CODAREA", "AREA", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarCodTerceroConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarConPostBackIl("TERCEROS_TCL", "CODTERCERO", "TERCERO", Condicion, ObjCodigo, ObjDescripcion);
           
        }

        
        
        public static string BuscarCargoPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarConPostBackIl("CARGO", "", "", "", ObjCodigo, ObjDescripcion);
        }

        public static string BuscarNominaProcesoLiquidacionConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarConPostBackIl("CLProcesoLiquidacion", "", "", "", ObjCodigo, ObjDescripcion);
        }

        /// <summary>
        /// Builds the filter for ProcesoLiquidacion_TCL, which is aliased PL, so any column in
        /// Condicion must carry the PL. prefix. The caller's Condicion comes first. An Estado test
        /// is joined to it with ' and ' only when estado is given. If the text is still empty it
        /// becomes '1=1', so the clause that always follows, which starts with ' and ', has
        /// something on its left.
        /// </summary>
        public static string BuscarProcesoLiquidacionConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion, string estado, bool incluyeProcesoHistorico)
        {
            string sCondicion = string.Empty;
            sCondicion += Condicion;

            if (!string.IsNullOrEmpty(estado))
                sCondicion += (string.IsNullOrEmpty(sCondicion) ? "" : " and ") + "PL." + "Estado='" + estado.Replace("'", "''") + "'";
            if (string.IsNullOrEmpty(sCondicion))
                sCondicion = "1=1";

            // incluyeProcesoHistorico chooses between two EXISTS tests over
            // ProcesoLiquidacionDet_TCL joined to Proceso_TCL. false keeps only payrolls with no
            // detail linked to a process marked EsManual='S'; true keeps only payrolls with at
            // least one. With every input empty and false, the final text is 1=1 and not
            // exists(...).
            if(!incluyeProcesoHistorico)
            {
                sCondicion += " and not exists(Select * from  ProcesoLiquidacionDet_TCL PLD ,Proceso_TCL P Where PL.CodNomina=PLD.CodNomina and PlD.CodProceso=P.CodProceso and P.EsManual='S')";                
            }
            else
            { sCondicion += " and  exists(Select * from  ProcesoLiquidacionDet_TCL PLD ,Proceso_TCL P Where PL.CodNomina=PLD.CodNomina and PlD.CodProceso=P.CodProceso and P.EsManual='S')"; }

            // The code and description columns carry the PL. prefix to match the alias given in
            // the table text.
            return BuscarJs.BuscarConPostBackIl("ProcesoLiquidacion_TCL PL", "PL.CodNomina", "PL.Nomina", sCondicion, ObjCodigo, ObjDescripcion);
        }

        /// <summary>
        /// Always filters on CODNOMINA. A null CodNomina becomes an empty string before its quotes
        /// are doubled, giving CODNOMINA=''. An ESTADO test is added with AND only when estado is
        /// not empty; for example CodNomina "12" and estado "P" give CODNOMINA='12' AND ESTADO='P'.
        /// </summary>
        public static string BuscarProcesoLiquidacionDetConPostBackIl(string CodNomina, string ObjCodigo, string ObjDescripcion, string estado,Motor Motor)
        {
            string sCondicion = " CODNOMINA='" + (CodNomina ?? string.Empty).Replace("'", "''") + "'";
            
            if(!string.IsNullOrEmpty(estado))
                sCondicion += " AND " + "ESTADO='" + estado.Replace("'", "''") + "'";

            return BuscarJs.BuscarConPostBackIl("BORRARLIQUIDACION_VICL ", "CODPROCESOLIQUIDACIONDET", "PROCESOLIQUIDACIONDET", sCondicion, ObjCodigo, ObjDescripcion);
            

        }

        public static string BuscarCuentaPresupuestalIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarConPostBackIl("cuentapresupuestal_tcl", "codcuentapresupuestal", "cuentapresupuestal", "", ObjCodigo, ObjDescripcion);
        }

        public static string BuscarPresupuestoIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarConPostBackIl("Presupuesto_TCL", "CodPresupuesto", "Presupuesto", "", ObjCodigo, ObjDescripcion);
        }

        public static string BuscarCosteoProcesoIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarConPostBackIl("CLCosteoProceso", "", "", "", ObjCodigo, ObjDescripcion);
        }


        public static string BuscarGradoIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarConPostBackIl("CLGrado", "", "", "", ObjCodigo, ObjDescripcion);
        }


        public static string BuscarCargoGradoIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarConPostBackIl("CLCargoGrado", "", "", "", ObjCodigo, ObjDescripcion);
        }

        public static string BuscarCargoEmpresa_TPPIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarIl("CargoEmpresa_TPP", "CodCargoEmpresa", "CargoEmpresa", Condicion, ObjCodigo, ObjDescripcion);
        }
        
        public static string BuscarCargoEmpresaConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarConPostBackIl("CARGOEMPRESA", "", "", "", ObjCodigo, ObjDescripcion);
        }

        /// <summary>
        /// Overload with an extra sFiltro argument. It opens the CLCuentaPresupuestalII source
        /// instead of cuentapresupuestal_tcl, and passes empty column names and condition.
        /// </summary>
        public static string BuscarCuentaPresupuestalIl(string Condicion, string ObjCodigo, string ObjDescripcion, string sFiltro)
        {
            return BuscarJs.BuscarConPostBackIl("CLCuentaPresupuestalII", "", "", "", ObjCodigo, ObjDescripcion);
        }



        /// <summary>
        /// Forwards Condicion to the PPDependencia source with empty column names.
        /// </summary>
        public static string BuscarDependencia_TEOIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarIl("PPDependencia", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }

        /// <summary>
        /// Unlike the wrappers above, the target ids come first here, and the condition is
        /// optional, defaulting to an empty string and forwarded as given.
        /// </summary>
        public static string BuscarBancoSucursalIl(string objCodigo, string objDescripcion, string condicion = "")
        {
            return BuscarJs.BuscarIl("AHBancoSucursal", "", "", condicion, objCodigo, objDescripcion);
        }

        /// <summary>
        /// Same argument order and optional condition as BuscarBancoSucursalIl, for the CLJuzgado
        /// source.
        /// </summary>
        public static string BuscarJuzgadoIl(string objCodigo, string objDescripcion, string condicion = "")
        {
            return BuscarJs.BuscarIl("CLJuzgado", "", "", condicion, objCodigo, objDescripcion);
        }
        #endregion

    }
}
