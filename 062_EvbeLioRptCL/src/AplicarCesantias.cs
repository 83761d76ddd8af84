/*
 * Builds cesantías rows for one payroll liquidation and a range of fund codes: header rows in
 * Cesantia_TCL and per-employee detail rows in CesantiaDet_TCL, whose amounts and counts are then
 * filled with set-based SQL. The constructor opens one connection, creates twelve commands on it
 * and writes the text of ten of them; ConfigurarSentencias writes the other two (Consolidadas and
 * Aplicadas) according to ClaseProceso. Inicializar must run before Ejecutar, because Ejecutar
 * reads its seven inputs by position from the request XML stored there and reports every step, the
 * end or the error to the petition record. Ejecutar deletes earlier rows for the same keys,
 * inserts headers and details, fills detail amounts, derives the adjustment and its sign, counts
 * active and retired links per fund, and removes headers whose two counts are both zero.
 */
using System;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

using System.Xml;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Clase que gestiona el aplicar de Cesantias.
    /// </summary>
    public class AplicarCesantias : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Variable que almacena la conexion a la base de datos
        /// </summary>
        private IDbConnection cnBD;

        /// <summary>
        /// Variable que almacena la actualizacion*
        /// a realizar en la tabla de Petición
        /// </summary>
        PeticionBD bdPeticion;

        /// <summary>
        /// Variable que Almacena entre otras cosas
        /// los posibles parámetros de un Reporte
        /// </summary>
        private string sParamXML = "";

        /// <summary>
        /// Código de la petición en H_PETICION
        /// </summary>
        private Int64 CodPeticion;

        /// <summary>
        /// Campo que Almacena si se incluyen o no, las procedencias
        /// especiales para Cesantias.
        /// </summary>
        private bool CterEspeciales;

        /// <summary>
        /// Campo que se utiliza para
        /// indicar si se carga o no, la liquidacion base
        /// </summary>
        private bool ArchivoBase;


        //Comandos varios...
        private IDbCommand dcDelCesantias, dcDelCesantiasDet;
        /// <summary>
        /// Insert commands for the header and detail tables; Ejecutar runs them only after the
        /// matching deletes, so a rerun over the same fund range, process type and liquidation does
        /// not stack a second copy of those rows.
        /// </summary>
        private IDbCommand dcInsCesantias, dcInsCesantiasDet;
        /// <summary>
        /// Base and Aporte updates, which Ejecutar runs only for TipoProceso 1, and the
        /// Consolidadas update, whose text is written by ConfigurarSentencias because its period
        /// filter depends on ClaseProceso.
        /// </summary>
        private IDbCommand dcUpdBase, dcUpdAporteM, dcUpdConsolidadas;
        /// <summary>
        /// Aplicadas update (text also written by ConfigurarSentencias), the Ajuste and sign
        /// updates, which must run in that order, and the per-fund Activos and Retirados count
        /// updates on the header rows.
        /// </summary>
        private IDbCommand dcUpdAplicadas, dcUpdAjuste, dcUpdSigAjuste, dcUpdActivos, dcUpdRetirados;

        /// <summary>
        /// Variable que almacena la sentencia
        /// de eliminación en cesantia_tcl
        /// </summary>
        private IDbCommand dcDel;

        /// <summary>
        /// Constructor de la clase.
        /// </summary>
        /// <param name="MotorBD">Motor de la base de datos a la que se debe conectar.</param>
        public AplicarCesantias(Motor MotorBD)
            : base(MotorBD)
        {
            // Inicializar replaces this instance with a new PeticionBD, and that newer instance is
            // the one every status change in Ejecutar goes through.
            bdPeticion = new PeticionBD(this.Motor);
            // Single connection shared by every command created below and by the two ad hoc delete
            // commands built in Ejecutar; DisposeObject releases it.
            this.cnBD = this.Motor.CrearConnection();

            // Each command is created once on the shared connection and reused; parameters are
            // declared in the command text by CrearParam here, and Ejecutar only assigns their
            // values through ValorParam before each execution.
            this.dcDelCesantias = this.Motor.CrearCommand(this.cnBD);
            this.dcDelCesantiasDet = this.Motor.CrearCommand(this.cnBD);
            this.dcInsCesantias = this.Motor.CrearCommand(this.cnBD);
            this.dcInsCesantiasDet = this.Motor.CrearCommand(this.cnBD);
            this.dcUpdBase = this.Motor.CrearCommand(this.cnBD);
            this.dcUpdAporteM = this.Motor.CrearCommand(this.cnBD);
            // Consolidadas and Aplicadas get a command object here but no text;
            // ConfigurarSentencias must run before they are executed, which Ejecutar does before
            // any statement.
            this.dcUpdConsolidadas = this.Motor.CrearCommand(this.cnBD);
            this.dcUpdAplicadas = this.Motor.CrearCommand(this.cnBD);
            this.dcUpdAjuste = this.Motor.CrearCommand(this.cnBD);
            this.dcUpdSigAjuste = this.Motor.CrearCommand(this.cnBD);
            this.dcUpdActivos = this.Motor.CrearCommand(this.cnBD);
            this.dcUpdRetirados = this.Motor.CrearCommand(this.cnBD);

            #region Configurar Comandos varios (que se definenen en el constructor)
            // Header delete by fund code range, process type and liquidation code. It has no
            // Procedencias filter, so header rows of every Procedencias group under those keys are
            // removed, not only the group about to be rebuilt.
            this.dcDelCesantias.CommandText =
                 "delete From Cesantia_TCL " +
                 " Where CodFondo between " + this.Motor.CrearParam(this.dcDelCesantias, "FondoIni") +
                 "  And " + this.Motor.CrearParam(this.dcDelCesantias, "FondoFin") +
                 " And TipoProceso = " + this.Motor.CrearParam(this.dcDelCesantias, "TipoProceso") +
                 " And CodNomina = " + this.Motor.CrearParam(this.dcDelCesantias, "Liquidacion");


            // Detail delete with the same filter as the header delete, so it also clears every
            // Procedencias group for those keys; Ejecutar runs it before the header delete.
            this.dcDelCesantiasDet.CommandText =
                 "delete From CesantiaDet_TCL " +
                 " Where CodFondo between " + this.Motor.CrearParam(this.dcDelCesantiasDet, "FondoIni") +
                 "  And " + this.Motor.CrearParam(this.dcDelCesantiasDet, "FondoFin") +
                 " And TipoProceso = " + this.Motor.CrearParam(this.dcDelCesantiasDet, "TipoProceso") +
                 " And CodNomina = " + this.Motor.CrearParam(this.dcDelCesantiasDet, "Liquidacion");



            // Inserts one header row per third party flagged EsFondo = 'S' whose CodTercero lies
            // in the fund range, stamping process type, liquidation, cutoff date, Procedencias
            // group and payment date, plus fixed literals and zeros. Headers are created even for
            // funds with no affiliated employee; the final delete in Ejecutar removes those whose
            // active and retired counts stay 0.
            this.dcInsCesantias.CommandText = "Insert Into Cesantia_TCL " +
                " Select  Ter.CodTercero, " + this.Motor.CrearParam(this.dcInsCesantias, "TipoProceso") + "," + this.Motor.CrearParam(this.dcInsCesantias, "Liquidacion") + "," +
                this.Motor.CrearParam(this.dcInsCesantias, "FechaFinLiq", DbType.Date, 0) + "," +
                this.Motor.CrearParam(this.dcInsCesantias, "Procedencias") + ", 'L', NULL, 0, 0, " +
                this.Motor.CrearParam(this.dcInsCesantias, "FechaPago", DbType.Date, 0) +
                " From Terceros_TCL Ter " +
                " Where  Ter.CodTercero between " + this.Motor.CrearParam(this.dcInsCesantias, "FondoIni") + "  And " + this.Motor.CrearParam(this.dcInsCesantias, "FondoFin") +
                " And Ter.EsFondo = 'S'";


            

            // Inserts one detail row per base liquidation line of this liquidation whose employee
            // is affiliated (fund type 9) to a fund in range. The first CASE gives state '2' when
            // a confirmed retirement date falls on or before FechaFinLiq and '1' otherwise; the
            // second CASE keeps that retirement date only in the '2' case. For each employee and
            // fund the correlated subquery keeps only the latest FechaAfiliacion among rows
            // affiliated on or before FechaFinLiq and not disaffiliated before it. Repeated
            // parameters are declared once and later written through NombreParam.
            this.dcInsCesantiasDet.CommandText = "Insert Into\tCesantiaDet_TCL" +
                "\tSelect Ter.CodTercero," +
                        this.Motor.CrearParam(this.dcInsCesantiasDet, "TipoProceso") + ", " +
                        this.Motor.CrearParam(this.dcInsCesantiasDet, "Liquidacion") + ", " +
                        this.Motor.CrearParam(this.dcInsCesantiasDet, "Procedencias") +
                        ", VDe.CodEsquema,Vin.CodEmpleado,Vin.NumVinculacion,VDe.VinculacionDet,0,"+
                        " 0, 0,"+
                        " case when Vin.RetiroFecha is not null and Vin.RetiroFecha <= " + 
                          this.Motor.CrearParam(this.dcInsCesantiasDet, "FechaFinLiq", DbType.Date, 0) + "  and Vin.RetiroConfirmado = 'S' then '2' else '1' end,"+
                        " case when Vin.RetiroFecha is not null and Vin.RetiroFecha <= " + this.Motor.NombreParam("FechaFinLiq") + " and Vin.RetiroConfirmado = 'S' then Vin.RetiroFecha end," +
                        " 0, 0, 0, 'A', 0"+ 
                  " From\tLiquidacionBase_TCL lb," +
                        " Terceros_TCL Ter, " +
                        "VinculacionDet_TPP vDe," +
                        " Vinculacion_TPP Vin," +
                        " FondoXEmpleado_TPP FEm WHERE " +
                        " VDe.NumVinculacion=lb.Numvinculacion" +
                        " And VDe.VinculacionDet=lb.VinculacionDet" +
                        " And Vin.NumVinculacion=lb.NumVinculacion" +
                        " AND FEm.CodEmpleado=Vin.CodEmpleado" +
                        " And FEm.CodFondo=Ter.CodTercero" +
                        " And FEm.CodFondoTipo=9" +
                        " And Ter.CodTercero between " + this.Motor.CrearParam(this.dcInsCesantiasDet, "FondoIni") + "  And " + this.Motor.CrearParam(this.dcInsCesantiasDet, "FondoFin") +
                        " And Ter.EsFondo='S'" +
                        " And lb.CodNomina= " + this.Motor.NombreParam("Liquidacion") +
                        " And FEm.FechaAfiliacion=(" +
                        "       Select Max(FEm2.FechaAfiliacion)" +
                        "       From FondoXEmpleado_TPP FEm2" +
                        "       Where FEm2.CodEmpleado = FEm.CodEmpleado" +
                        "       And FEm2.CodFondo = FEm.CodFondo" +
                        "       And FEm2.CodFondoTipo = FEm.CodFondoTipo" +
                   "       And FEm2.FechaAfiliacion <= " + this.Motor.NombreParam("FechaFinLiq") + " And (FEm2.FechaDesAfiliacion >= " + this.Motor.NombreParam("FechaFinLiq") + " or FEm2.FechaDesAfiliacion is null)" +
                        "  )";



            // Base becomes the sum of INGBASCESAN concept values for the row's employment link,
            // over liquidations whose CodNomina matches the Periodo pattern, excluding class RI
            // and keeping only procedencias of the row's group. The outer EXISTS repeats the inner
            // filter so a row with no matching liquidation keeps its inserted value instead of
            // receiving NULL from an empty SUM.
            this.dcUpdBase.CommandText = "Update CesantiaDet_TCL \r\n" +
                 " Set Base=( \r\n" +
                 "            Select sum(Liq.Valor) \r\n" +
                 "            From Liquidacion_TCL Liq, \r\n" +
                 "                Coleccion_TH Cl, \r\n" +
                 "                ColeccionConcepto_TCL ClC \r\n" +
                 "            Where ClC.CodConcepto = Liq.CodConcepto \r\n" +
                 "                And Cl.CodColeccion = ClC.CodColeccion \r\n" +
                 "                And Cl.CodColeccion = 'INGBASCESAN' \r\n" +
                 "                And Liq.NumVinculacion=CesantiaDet_TCL.NumVinculacion \r\n" +
                 "                And Liq.CodNomina like " + this.Motor.CrearParam(this.dcUpdBase, "Periodo") + " \r\n" +
                 "                And Liq.ClaseConcepto not in('RI') \r\n" +
                 "                And Exists( \r\n" +
                 "                        Select 'X' From GrupoProcedenciaDet_TCL gp \r\n" +
                 "                        Where gp.CodProcedencia=Liq.CodProcedencia \r\n" +
                 "                        And gp.CodGrupoProcedencia= " + this.Motor.CrearParam(this.dcUpdBase, "Procedencias") + ") \r\n" +
                 "    ) \r\n" +
                 " Where Exists ( \r\n" +
                 "  Select 'X' \r\n" +
                 "  From Liquidacion_TCL Liq, \r\n" +
                 "       Coleccion_TH Cl, \r\n" +
                 "       ColeccionConcepto_TCL ClC  \r\n" +
                 "  Where ClC.CodConcepto = Liq.CodConcepto \r\n" +
                 "        And Cl.CodColeccion = ClC.CodColeccion \r\n" +
                 "        And Cl.CodColeccion = 'INGBASCESAN' \r\n" +
                 "        And Liq.NumVinculacion=CesantiaDet_TCL.NumVinculacion \r\n" +
                 "        And Liq.CodNomina like " + this.Motor.NombreParam("Periodo") + " \r\n" +
                 "        And Liq.ClaseConcepto not in('RI') \r\n" +
                 "        And Exists( \r\n" +
                 "            Select 'X' From GrupoProcedenciaDet_TCL gp \r\n" +
                 "            Where gp.CodProcedencia=Liq.CodProcedencia \r\n" +
                 "            And gp.CodGrupoProcedencia= " + this.Motor.NombreParam("Procedencias") + ") \r\n" +
                 "        ) \r\n" +
                 "        And CesantiaDet_TCL.CodFondo between " + this.Motor.CrearParam(this.dcUpdBase, "FondoIni") + " And " + this.Motor.CrearParam(this.dcUpdBase, "FondoFin") + " \r\n" +
                 "        And CesantiaDet_TCL.TipoProceso= " + this.Motor.CrearParam(this.dcUpdBase, "TipoProceso") + " \r\n" +
                 "        And CesantiaDet_TCL.CodNomina= " + this.Motor.CrearParam(this.dcUpdBase, "Liquidacion") + " \r\n" +
                 "        And CesantiaDet_TCL.Procedencias= " + this.Motor.NombreParam("Procedencias");


            // Aporte becomes the signed sum of PROCESAN concept values for the same period pattern
            // and procedencias group: class RI counts negative and every other class positive, so
            // lines of 500 (another class) and 200 (RI) give 300. The EXISTS guard keeps rows
            // without matching lines from being set to NULL, as in the Base update.
            this.dcUpdAporteM.CommandText = "Update CesantiaDet_TCL " +
                " Set Aporte=( " +
                "   SELECT SUM(liq.Valor * (CASE liq.ClaseConcepto WHEN 'RI' THEN -1 ELSE 1 END))" +
                "   From Liquidacion_TCL Liq, " +
                "    Coleccion_TH Cl, " +
                "    ColeccionConcepto_TCL ClC  " +
                "    Where ClC.CodConcepto = Liq.CodConcepto " +
                "    And Cl.CodColeccion = ClC.CodColeccion " +
                "    And Cl.CodColeccion ='PROCESAN' " +
                "    And Liq.NumVinculacion=CesantiaDet_TCL.NumVinculacion " +
                "    And Liq.NumVinculacion=CesantiaDet_TCL.NumVinculacion " +
                "    And Liq.CodNomina like " + this.Motor.CrearParam(this.dcUpdAporteM, "Periodo") + " " +
                "   And Exists( " +
                "       Select 'X' From GrupoProcedenciaDet_TCL gp " +
                "       Where gp.CodProcedencia=Liq.CodProcedencia " +
                "       And gp.CodGrupoProcedencia= " + this.Motor.CrearParam(this.dcUpdAporteM, "Procedencias") + ") " +
                "    ) " +
                "   Where Exists ( " +
                "    Select 'X' " +
                "    From Liquidacion_TCL Liq, " +
                "         Coleccion_TH Cl, " +
                "         ColeccionConcepto_TCL ClC " +
                "    Where ClC.CodConcepto = Liq.CodConcepto " +
                "    And Cl.CodColeccion = ClC.CodColeccion " +
                "    And Cl.CodColeccion ='PROCESAN' " +
                "    And Liq.NumVinculacion=CesantiaDet_TCL.NumVinculacion " +
                "    And Liq.NumVinculacion=CesantiaDet_TCL.NumVinculacion " +
                "    And Liq.CodNomina like " + this.Motor.NombreParam("Periodo") + " " +
                "   And Exists( " +
                "       Select 'X' From GrupoProcedenciaDet_TCL gp " +
                "       Where gp.CodProcedencia=Liq.CodProcedencia " +
                "       And gp.CodGrupoProcedencia= " + this.Motor.NombreParam("Procedencias") + ") " +
                "    ) " +
                "  And CesantiaDet_TCL.CodFondo between " + this.Motor.CrearParam(this.dcUpdAporteM, "FondoIni") +
                " And " + this.Motor.CrearParam(this.dcUpdAporteM, "FondoFin") +
                " And CesantiaDet_TCL.TipoProceso= " + this.Motor.CrearParam(this.dcUpdAporteM, "TipoProceso") +
                " And CesantiaDet_TCL.CodNomina= " + this.Motor.CrearParam(this.dcUpdAporteM, "Liquidacion") +
                " And CesantiaDet_TCL.Procedencias= " + this.Motor.NombreParam("Procedencias");


            // Ajuste is Consolidadas minus Aplicadas for every detail row of the current keys and
            // group; it reads the values written by the two preceding updates, so it only gives
            // the intended result after both have run.
            this.dcUpdAjuste.CommandText = "Update CesantiaDet_TCL \r\n" +
                "  Set Ajuste=Consolidadas-Aplicadas " +
                " Where CodFondo between " + this.Motor.CrearParam(this.dcUpdAjuste, "FondoIni") + " And " + this.Motor.CrearParam(this.dcUpdAjuste, "FondoFin") +
                " And TipoProceso= " + this.Motor.CrearParam(this.dcUpdAjuste, "TipoProceso") +
                " And CodNomina= " + this.Motor.CrearParam(this.dcUpdAjuste, "Liquidacion") +
                " And Procedencias= " + this.Motor.CrearParam(this.dcUpdAjuste, "Procedencias");



            // Turns negative adjustments into a positive amount flagged 'D': Consolidadas 100 and
            // Aplicadas 150 give Ajuste -50, which becomes 50 with SignoAjuste 'D'. Rows whose
            // Ajuste is zero or above keep their SignoAjuste unchanged. A second run finds no
            // negatives left, so it changes nothing until Ajuste is recomputed.
            this.dcUpdSigAjuste.CommandText = "Update CesantiaDet_TCL \r\n" +
                "  Set SignoAjuste='D', Ajuste=(Ajuste * -1) " +
                " Where CodFondo between " + this.Motor.CrearParam(this.dcUpdSigAjuste, "FondoIni") + " And " + this.Motor.CrearParam(this.dcUpdSigAjuste, "FondoFin") +
                " And TipoProceso= " + this.Motor.CrearParam(this.dcUpdSigAjuste, "TipoProceso") +
                " And CodNomina= " + this.Motor.CrearParam(this.dcUpdSigAjuste, "Liquidacion") +
                " And Procedencias= " + this.Motor.CrearParam(this.dcUpdSigAjuste, "Procedencias") +
                " And Ajuste < 0 ";


            // Sets, per header fund, the number of distinct employment links among its detail rows
            // in state '1' for the same process type, liquidation and Procedencias group; COUNT
            // yields 0 when the fund has no such detail, never NULL.
            this.dcUpdActivos.CommandText = "Update Cesantia_TCL\r\n" +
                " Set Cesantia_TCL.Activos=(\r\n" +
                "   Select Count(distinct Ces2.NumVinculacion)\r\n" +
                "   From CesantiaDet_TCL Ces2\r\n" +
                "   Where Ces2.Estado='1'\r\n" +
                "   And Ces2.CodFondo=Cesantia_TCL.CodFondo\r\n" +
                "   And Ces2.TipoProceso= " + this.Motor.CrearParam(this.dcUpdActivos, "TipoProceso") + " " +
                "   And Ces2.CodNomina= " + this.Motor.CrearParam(this.dcUpdActivos, "Liquidacion") + " " +
                "   And Ces2.Procedencias= " + this.Motor.CrearParam(this.dcUpdActivos, "Procedencias") + " " +
                " )" +
                " Where Cesantia_TCL.CodFondo between "+this.Motor.CrearParam(this.dcUpdActivos, "FondoIni") + 
                " And " + this.Motor.CrearParam(this.dcUpdActivos, "FondoFin") +
                " And Cesantia_TCL.TipoProceso= " + this.Motor.NombreParam("TipoProceso") +
                " And Cesantia_TCL.CodNomina= " + this.Motor.NombreParam("Liquidacion") +
                " And Cesantia_TCL.Procedencias= " + this.Motor.NombreParam("Procedencias");


            // Same count for state '2' (retired). For TipoProceso 2 the retired detail rows were
            // already deleted, so this count ends at 0 for every fund.
            this.dcUpdRetirados.CommandText = "Update Cesantia_TCL\r\n" +
                " Set Cesantia_TCL.Retirados=(\r\n" +
                "   Select Count(distinct Ces2.NumVinculacion)\r\n" +
                "   From CesantiaDet_TCL Ces2\r\n" +
                "   Where Ces2.Estado='2'\r\n" +
                "   And Ces2.CodFondo=Cesantia_TCL.CodFondo\r\n" +
                "   And Ces2.TipoProceso= " + this.Motor.CrearParam(this.dcUpdRetirados, "TipoProceso") + " " +
                "   And Ces2.CodNomina= " + this.Motor.CrearParam(this.dcUpdRetirados, "Liquidacion") + " " +
                "   And Ces2.Procedencias= " + this.Motor.CrearParam(this.dcUpdRetirados, "Procedencias") + " " +
                " )" +
                " Where Cesantia_TCL.CodFondo between "+this.Motor.CrearParam(this.dcUpdRetirados, "FondoIni") +
                " And " + this.Motor.CrearParam(this.dcUpdRetirados, "FondoFin") +
                " And Cesantia_TCL.TipoProceso= " + this.Motor.NombreParam("TipoProceso") +
                " And Cesantia_TCL.CodNomina= " + this.Motor.NombreParam("Liquidacion") +
                " And Cesantia_TCL.Procedencias= " + this.Motor.NombreParam("Procedencias");

#endregion

        }

        /// <summary>
        /// Método que libera los recursos de la clase.
        /// </summary>
        /// <param name="disposing">True si desea eliminar recursos administrados.</param>
        public void DisposeObject(bool disposing)
        {
            // The connection and commands are disposed only when disposing is true; with false
            // only the references below are cleared.
            if (disposing)
            {
                this.cnBD.Dispose();

                this.dcDelCesantias.Dispose();
                this.dcDelCesantiasDet.Dispose();
                this.dcInsCesantias.Dispose();
                this.dcInsCesantiasDet.Dispose();
                this.dcUpdBase.Dispose();
                this.dcUpdAporteM.Dispose();
                this.dcUpdConsolidadas.Dispose();
                this.dcUpdAplicadas.Dispose();
                this.dcUpdAjuste.Dispose();
                this.dcUpdSigAjuste.Dispose();
                this.dcUpdActivos.Dispose();
                this.dcUpdRetirados.Dispose();

            }
            // Fields are cleared in both cases. The ad hoc dcDel command is not handled here
            // because each use in Ejecutar disposes it through its own using block.
            this.cnBD = null;
            this.dcDelCesantias = null;
            this.dcDelCesantiasDet = null;
            this.dcInsCesantias = null;
            this.dcInsCesantiasDet = null;
            this.dcUpdBase = null;
            this.dcUpdAporteM = null;
            this.dcUpdConsolidadas = null;
            this.dcUpdAplicadas = null;
            this.dcUpdAjuste = null;
            this.dcUpdSigAjuste = null;
            this.dcUpdActivos = null;
            this.dcUpdRetirados = null;

        }

        /// <summary>
        /// Inicializa valores para el reporte
        /// </summary>
        /// <param name="ParamXML">XML con los parámetros de la petición</param>
        /// <param name="pCodPeticion">Código de la petición actual</param>
        /// <param name="CterEspeciales">Bandera para saber si se adicionan las procedencias de los terceros Especiales</param>
        /// <param name="ArchivoBase">Si se carga o no, la base.</param>
        public void Inicializar(string ParamXML, Int64 pCodPeticion, Boolean CterEspeciales, Boolean ArchivoBase)
        {
            // ResultadoParametro parses this XML on every call, so Ejecutar reads nothing
            // meaningful unless Inicializar has stored the request first.
            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            this.CterEspeciales = CterEspeciales;
            this.ArchivoBase = ArchivoBase;
            // A fresh PeticionBD replaces the constructor's instance; every later status change
            // for CodPeticion goes through this one.
            bdPeticion = new PeticionBD(this.Motor);
            // The petition is marked as in process before any parameter is read, so a request that
            // later fails moves from this state to Error in Ejecutar's catch block.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Overload with the shape of a WaitCallback so the work can be queued to a thread-pool
        /// thread; the argument is ignored and the parameterless Ejecutar does all the work.
        /// </summary>
        public void Ejecutar(Object o)
        {
            this.Ejecutar();
        }

        /// <summary>
        /// Método que se encarga de procesar la información necesaria
        /// para el archivo plano.
        /// </summary>
        public void Ejecutar()
        {
            // Both are declared before the try and receive their real values from the request
            // inside it.
            int TipoProceso = 0;
            int ClaseProceso = 0;
            try
            {

                // Request parameters are read by fixed position: 0 liquidation code, 1 and 2 fund
                // range, 3 TipoProceso, 4 Procedencias group, 5 payment date, 6 ClaseProceso. Each
                // read parses the whole XML again.
                string Liquidacion = this.ResultadoParametro(0).ToString();
                // The first six characters are year and month, YYYYMM; a code shorter than six
                // characters makes Substring throw, and the catch turns that into an Error
                // petition.
                string Periodo = Liquidacion.Substring(0, 6);                
                // Day 1 of that year and month; a month part outside 01 to 12 makes the DateTime
                // constructor throw, with the same Error outcome.
                DateTime FechaInicialPeriodo = new DateTime(int.Parse(Liquidacion.Substring(0,4)), int.Parse(Liquidacion.Substring(4,2)), 1);
                // FechaFinLiq is the cutoff used for retirement state and fund affiliation in the
                // detail insert and the date stamped on header rows.
                DateTime FechaFinLiq = Fecha.UltimoDiaMes(FechaInicialPeriodo); 


                // The fund range is applied with SQL BETWEEN, inclusive at both ends; FondoIni
                // greater than FondoFin selects no fund, so nothing is deleted or inserted.
                decimal FondoIni = decimal.Parse(this.ResultadoParametro(1).ToString());
                decimal FondoFin = decimal.Parse(this.ResultadoParametro(2).ToString());
                // TipoProceso picks the branches below: 2 deletes retired detail rows, 1 fills
                // Base and Aporte; any other value runs neither branch but still runs every later
                // step.
                TipoProceso = int.Parse(this.ResultadoParametro(3).ToString());
                decimal Procedencias = decimal.Parse(this.ResultadoParametro(4).ToString());
                // The payment date is formatted as a short date in the current culture and parsed
                // back by Fecha.ParseFecha, so the string handed over carries no time part.
                string sDate = DateTime.Parse(this.ResultadoParametro(5).ToString()).ToShortDateString();
                DateTime FechaPago = Fecha.ParseFecha(sDate);
                ClaseProceso = int.Parse(this.ResultadoParametro(6).ToString());
                // Writes an audit entry with every parsed input before any row is touched.
                Motor.Auditoria.Pista("RPTCL", "AplicarCesantiasV2", "E",
                      String.Format("Liquidacion = {0} , FondoInicial={1}, FondoFinal={2}, TipoProceso={3}, Procedencias={4}, FechaPago={5}, ClaseProceso={6}", Liquidacion, FondoIni, FondoFin,
                    TipoProceso, Procedencias, FechaPago, ClaseProceso));

                // Must run before Periodo is reassigned below: ConfigurarSentencias takes the
                // six-character YYYYMM value and keeps only the year, while the reassigned value
                // serves the Base and Aporte updates.
                this.ConfigurarSentencias(ClaseProceso, Periodo);


                //Se debe asignar el signo % por derecha
                if (ClaseProceso == 1)
                {
                    // ClaseProceso 1: the LIKE in the Base and Aporte updates gets the full
                    // liquidation code with no wildcard, so it matches that liquidation code
                    // alone.
                    Periodo = Liquidacion;
                }
                else if (ClaseProceso == 2)
                {
                    // ClaseProceso 2: YYYYMM% matches every liquidation code of that month. Any
                    // other ClaseProceso leaves Periodo as plain YYYYMM.
                    Periodo = Periodo + "%";
                }

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Borrando Datos para evitar Duplicidad");

                //DELETE DEL DETALLE de CESANTÍAS
                this.Motor.ValorParam(this.dcDelCesantiasDet, "FondoIni", FondoIni);
                // Detail rows are removed before header rows, the reverse of the insert order
                // below.
                this.Motor.ValorParam(this.dcDelCesantiasDet, "FondoFin", FondoFin);
                this.Motor.ValorParam(this.dcDelCesantiasDet, "TipoProceso", TipoProceso);
                this.Motor.ValorParam(this.dcDelCesantiasDet, "Liquidacion", Liquidacion);
                this.Motor.EjecutarNoQuery(this.dcDelCesantiasDet);

                //Delete de CESANTÍAS
                this.Motor.ValorParam(this.dcDelCesantias, "FondoIni", FondoIni);
                this.Motor.ValorParam(this.dcDelCesantias, "FondoFin", FondoFin);
                this.Motor.ValorParam(this.dcDelCesantias, "TipoProceso", TipoProceso);
                this.Motor.ValorParam(this.dcDelCesantias, "Liquidacion", Liquidacion);
                this.Motor.EjecutarNoQuery(this.dcDelCesantias);

                #region Insert CESANTÍAS

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Creando Registro Base");

                // Every parameter declared for the header insert in the constructor receives its
                // value here before execution.
                this.Motor.ValorParam(this.dcInsCesantias, "TipoProceso", TipoProceso);
                this.Motor.ValorParam(this.dcInsCesantias, "Liquidacion", Liquidacion);
                this.Motor.ValorParam(this.dcInsCesantias, "FechaFinLiq", FechaFinLiq);
                this.Motor.ValorParam(this.dcInsCesantias, "Procedencias", Procedencias);
                this.Motor.ValorParam(this.dcInsCesantias, "FechaPago", FechaPago);
                this.Motor.ValorParam(this.dcInsCesantias, "FondoIni", FondoIni);
                this.Motor.ValorParam(this.dcInsCesantias, "FondoFin", FondoFin);
                this.Motor.EjecutarNoQuery(this.dcInsCesantias);

                #endregion


                #region Insert CESANTÍAS Detalle

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Creando detalles del proceso");

                // The detail insert reads LiquidacionBase_TCL for this liquidation code, so it
                // inserts nothing when no base liquidation lines exist for it.
                this.Motor.ValorParam(this.dcInsCesantiasDet, "TipoProceso", TipoProceso);
                this.Motor.ValorParam(this.dcInsCesantiasDet, "Liquidacion", Liquidacion);
                this.Motor.ValorParam(this.dcInsCesantiasDet, "FechaFinLiq", FechaFinLiq);
                this.Motor.ValorParam(this.dcInsCesantiasDet, "Procedencias", Procedencias);
                this.Motor.ValorParam(this.dcInsCesantiasDet, "FondoIni", FondoIni);
                this.Motor.ValorParam(this.dcInsCesantiasDet, "FondoFin", FondoFin);
                this.Motor.EjecutarNoQuery(this.dcInsCesantiasDet);

                #endregion 

                #region Eliminar Retirados


                // Consolidated processing (TipoProceso 2) drops retired detail rows before any
                // amount is computed, so only active links reach the Consolidadas, Aplicadas and
                // count updates.
                if (TipoProceso == 2)
                {
                    // A new command per use, with each parameter created together with its value;
                    // the using block disposes it as soon as the delete finishes.
                    this.dcDel = this.Motor.CrearCommand(this.cnBD);
                    using (this.dcDel)
                    {
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Eliminando retirados por tipo proceso Consolidado");
                        // Unlike the initial deletes, this one also filters by Procedencias, so
                        // only the group being built loses its retired rows.
                        this.dcDel.CommandText = "Delete from CesantiaDet_TCL Where Estado='2'" +
                            " And CodFondo between " + this.Motor.CrearParam(this.dcDel, "FondoIni", FondoIni) + " And " + this.Motor.CrearParam(this.dcDel, "FondoFin", FondoFin) +
                            " And TipoProceso= " + this.Motor.CrearParam(this.dcDel, "TipoProceso", TipoProceso) +
                            " And CodNomina= " + this.Motor.CrearParam(this.dcDel, "Liquidacion", Liquidacion) +
                            " And Procedencias= " + this.Motor.CrearParam(this.dcDel, "Procedencias", Procedencias);
                        this.Motor.EjecutarNoQuery(dcDel);
                    }
                }
                #endregion

                #region Actualiza valor de la base

                // Base and Aporte are filled only for monthly processing (TipoProceso 1); under
                // other types these columns keep the values given by the detail insert.
                if (TipoProceso == 1)
                {
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Actualiza base, solo tipo proceso Mensual");
                    // Periodo here is the value set after ConfigurarSentencias: the full
                    // liquidation code, YYYYMM% or plain YYYYMM, depending on ClaseProceso.
                    this.Motor.ValorParam(this.dcUpdBase, "Periodo", Periodo);
                    this.Motor.ValorParam(this.dcUpdBase, "Procedencias", Procedencias);
                    this.Motor.ValorParam(this.dcUpdBase, "FondoIni", FondoIni);
                    this.Motor.ValorParam(this.dcUpdBase, "FondoFin", FondoFin);
                    this.Motor.ValorParam(this.dcUpdBase, "TipoProceso", TipoProceso);
                    this.Motor.ValorParam(this.dcUpdBase, "Liquidacion", Liquidacion);
                    this.Motor.EjecutarNoQuery(this.dcUpdBase);
                #endregion

                #region Actualiza valor de aporte Mensual


                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Actualiza aporte Mensual, solo tipo proceso Mensual");
                    this.Motor.ValorParam(this.dcUpdAporteM, "Periodo", Periodo);
                    this.Motor.ValorParam(this.dcUpdAporteM, "Procedencias", Procedencias);
                    this.Motor.ValorParam(this.dcUpdAporteM, "FondoIni", FondoIni);
                    this.Motor.ValorParam(this.dcUpdAporteM, "FondoFin", FondoFin);
                    this.Motor.ValorParam(this.dcUpdAporteM, "TipoProceso", TipoProceso);
                    this.Motor.ValorParam(this.dcUpdAporteM, "Liquidacion", Liquidacion);
                    this.Motor.EjecutarNoQuery(this.dcUpdAporteM);
                }
                #endregion


                #region Actualiza Consolidadas

                // Runs for every TipoProceso, but its text only touches rows when TipoProceso is 2
                // or the row is retired (state 2); under TipoProceso 1 only retired links get
                // Consolidadas. Its Periodo value was bound when ConfigurarSentencias declared the
                // parameter, so it is not assigned here.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Actualiza consolidados");
                this.Motor.ValorParam(this.dcUpdConsolidadas, "Procedencias", Procedencias);
                this.Motor.ValorParam(this.dcUpdConsolidadas, "FondoIni", FondoIni);
                this.Motor.ValorParam(this.dcUpdConsolidadas, "FondoFin", FondoFin);
                this.Motor.ValorParam(this.dcUpdConsolidadas, "TipoProceso", TipoProceso);
                this.Motor.ValorParam(this.dcUpdConsolidadas, "Liquidacion", Liquidacion);
                this.Motor.EjecutarNoQuery(this.dcUpdConsolidadas);

                #endregion



                #region Actualiza Aplicadas

                // Same row selection and Periodo binding as the Consolidadas step; it must also
                // finish before Ajuste reads its result.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Actualiza aplicadas");
                this.Motor.ValorParam(this.dcUpdAplicadas, "Procedencias", Procedencias);
                this.Motor.ValorParam(this.dcUpdAplicadas, "FondoIni", FondoIni);
                this.Motor.ValorParam(this.dcUpdAplicadas, "FondoFin", FondoFin);
                this.Motor.ValorParam(this.dcUpdAplicadas, "TipoProceso", TipoProceso);
                this.Motor.ValorParam(this.dcUpdAplicadas, "Liquidacion", Liquidacion);
                this.Motor.EjecutarNoQuery(this.dcUpdAplicadas);

                #endregion



                #region Actualiza Ajuste

                // Reads the Consolidadas and Aplicadas just written, so it has to follow both
                // updates and precede the sign step.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Actualiza ajuste");
                this.Motor.ValorParam(this.dcUpdAjuste, "Procedencias", Procedencias);
                this.Motor.ValorParam(this.dcUpdAjuste, "FondoIni", FondoIni);
                this.Motor.ValorParam(this.dcUpdAjuste, "FondoFin", FondoFin);
                this.Motor.ValorParam(this.dcUpdAjuste, "TipoProceso", TipoProceso);
                this.Motor.ValorParam(this.dcUpdAjuste, "Liquidacion", Liquidacion);
                this.Motor.EjecutarNoQuery(this.dcUpdAjuste);

                #endregion



                #region Actualiza Signo Ajuste

                // Must come directly after the Ajuste update, because it only acts on the negative
                // results that update produces.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Actualiza siguente ajuste");
                this.Motor.ValorParam(this.dcUpdSigAjuste, "Procedencias", Procedencias);
                this.Motor.ValorParam(this.dcUpdSigAjuste, "FondoIni", FondoIni);
                this.Motor.ValorParam(this.dcUpdSigAjuste, "FondoFin", FondoFin);
                this.Motor.ValorParam(this.dcUpdSigAjuste, "TipoProceso", TipoProceso);
                this.Motor.ValorParam(this.dcUpdSigAjuste, "Liquidacion", Liquidacion);
                this.Motor.EjecutarNoQuery(this.dcUpdSigAjuste);

                #endregion



                #region Actualiza Activos

                // Counts are taken after every change to the detail rows, including the
                // retired-row delete, so they reflect the final detail set.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Contando Activos");
                this.Motor.ValorParam(this.dcUpdActivos, "Procedencias", Procedencias);
                this.Motor.ValorParam(this.dcUpdActivos, "FondoIni", FondoIni);
                this.Motor.ValorParam(this.dcUpdActivos, "FondoFin", FondoFin);
                this.Motor.ValorParam(this.dcUpdActivos, "TipoProceso", TipoProceso);
                this.Motor.ValorParam(this.dcUpdActivos, "Liquidacion", Liquidacion);
                this.Motor.EjecutarNoQuery(this.dcUpdActivos);

                #endregion



                #region Actualiza Retirados

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Contanto Retirados");
                this.Motor.ValorParam(this.dcUpdRetirados, "Procedencias", Procedencias);
                this.Motor.ValorParam(this.dcUpdRetirados, "FondoIni", FondoIni);
                this.Motor.ValorParam(this.dcUpdRetirados, "FondoFin", FondoFin);
                this.Motor.ValorParam(this.dcUpdRetirados, "TipoProceso", TipoProceso);
                this.Motor.ValorParam(this.dcUpdRetirados, "Liquidacion", Liquidacion);
                this.Motor.EjecutarNoQuery(this.dcUpdRetirados);
                #endregion



                #region Eliminar Datos de liquidaciones en blanco 


                // Header rows whose Activos and Retirados are both 0 have no detail rows in this
                // group, typically funds in range with no affiliated employee in the base
                // liquidation; they are removed here.
                this.dcDel = this.Motor.CrearCommand(this.cnBD);
                using (this.dcDel)
                {
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Eliminando Datos en Blanco");
                    // Filters by Procedencias like the count updates, so only headers of the group
                    // just built are examined.
                    this.dcDel.CommandText = "delete from Cesantia_TCL " +
                        " Where CodFondo between " + this.Motor.CrearParam(this.dcDel, "FondoIni", FondoIni) + " And " + this.Motor.CrearParam(this.dcDel, "FondoFin", FondoFin) +
                        " And TipoProceso= " + this.Motor.CrearParam(this.dcDel, "TipoProceso", TipoProceso) +
                        " And CodNomina= " + this.Motor.CrearParam(this.dcDel, "Liquidacion", Liquidacion) +
                        " And Procedencias= " + this.Motor.CrearParam(this.dcDel, "Procedencias", Procedencias) +
                        " And Activos=0 And Retirados=0";
                    this.Motor.EjecutarNoQuery(this.dcDel);
                }


                

                #endregion
                              
                
                // Terminado is set only when every step above completed without an exception.
                this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Proceso Terminado");
            }
            catch (Exception ex)
            {
                // Any failure, from XML parsing to SQL, lands here: the exception goes to
                // UtilHG.EventoCatch and its full text becomes the petition message with state
                // Error. Statements that already ran are not reverted by this method; a rerun with
                // the same parameters starts by deleting those rows again.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
        }


        /// <summary>
        /// Método que extrae el resultado del parámetro a través del índice.
        /// </summary>
        /// <param name="iIndex">El índice de la posición del parámetro.</param>
        /// <returns>La información del parámetro.</returns>
        private object ResultadoParametro(int iIndex)
        {
            // Convertir a XML el parámetro.
            XmlDocument oXml = new XmlDocument();
            // The request XML is parsed again on every call; Ejecutar calls this seven times per
            // run.
            oXml.LoadXml(this.sParamXML);

            XmlNode oXmlNode;

            // Only the first PeticionReporte element is read; when none exists the indexer yields
            // null and the next line throws NullReferenceException.
            oXmlNode = oXml.GetElementsByTagName("PeticionReporte")[0];
            // Param nodes are taken by position among the children of Params; an index past the
            // last one yields null and the reads below then throw.
            XmlNode oXmlParam = oXmlNode.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must parse as a decimal, otherwise FormatException is thrown before Valor is
            // read.
            decimal oCod = decimal.Parse(oXmlParam.SelectSingleNode("Cod").InnerText);
            String TipoDato = oXmlParam.SelectSingleNode("TipoDato").InnerText.ToString();


            object oResultado;
            // TipoDato 'F' marks a date: Valor must match yyyy/MM/dd exactly, and because the
            // provider is null the slash stands for the current culture's date separator. Any
            // other type returns Valor's text unchanged and the caller parses it.
            if (TipoDato == "F")
                oResultado = DateTime.ParseExact(oXmlParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oResultado = oXmlParam.SelectSingleNode("Valor").InnerText.ToString();

            return oResultado;
        }




        /// <summary>
        /// Metodo donde se configuran las sentencias por tipo de Proceso
        /// </summary>
        /// <param name="ClaseProceso">
        /// 1: Mensual 
        /// 2: Consolidado
        /// </param>
        /// <param name="Periodo">
        /// Periodo de la liquidación
        /// </param>
        public void ConfigurarSentencias(int ClaseProceso, String Periodo)
        {

            // Keeps only the year, YYYY, of the YYYYMM value Ejecutar passes; reassigning the
            // parameter does not change the caller's variable.
            Periodo=Periodo.Substring(0, 4);

            // ClaseProceso 1 and 2 write the Consolidadas and Aplicadas texts; any other value
            // writes neither, so those two commands keep whatever text they already hold.
            switch (ClaseProceso)
            {

                case 1:
                    //mensual
                    Periodo = Periodo + "01";
                    // Monthly: Periodo becomes YYYY01 and Consolidadas sums LIQCESAN values (class
                    // RI excluded) for liquidation codes from YYYY01 up to the row's own
                    // CodNomina, compared as text by BETWEEN, so the range grows with the row's
                    // code within the year. The Aplicadas text that follows sums PROCESAN values
                    // over the same range with class RI negated. Periodo is bound when the
                    // parameter is declared, so this value stays with the text.
                    this.dcUpdConsolidadas.CommandText = "Update CesantiaDet_TCL " +
                         " Set Consolidadas=( " +
                         "   Select sum(Liq.Valor) " +
                         "   From Liquidacion_TCL Liq, " +
                         "\t    Coleccion_TH Cl, " +
                         "\t    ColeccionConcepto_TCL ClC " +
                         "   Where ClC.CodConcepto = Liq.CodConcepto " +
                         "\t    And Cl.CodColeccion = ClC.CodColeccion " +
                         "\t    And Cl.CodColeccion ='LIQCESAN' " +
                         "\t    And Liq.NumVinculacion=CesantiaDet_TCL.NumVinculacion " +
                         "\t    And Liq.CodNomina between " + this.Motor.CrearParam(this.dcUpdConsolidadas, "Periodo", Periodo) + " And CesantiaDet_TCL.CodNomina " +
                         "\t    And Liq.ClaseConcepto not in('RI') " +
                         "\t    And Exists( " +
                         "\t\t    Select 'X' From GrupoProcedenciaDet_TCL gp " +
                         "\t\t    Where gp.CodProcedencia=Liq.CodProcedencia " +
                         "\t\t    And gp.CodGrupoProcedencia= " + this.Motor.CrearParam(this.dcUpdConsolidadas, "Procedencias") + ") " +
                         "      ) " +
                         "  Where Exists ( " +
                         "   Select 'X' " +
                         "   From Liquidacion_TCL Liq, " +
                         "\t   Coleccion_TH Cl, " +
                         "     \t   ColeccionConcepto_TCL ClC " +
                         "   Where ClC.CodConcepto = Liq.CodConcepto " +
                         "\t    And Cl.CodColeccion = ClC.CodColeccion " +
                         "\t    And Cl.CodColeccion ='LIQCESAN' " +
                         "\t    And Liq.NumVinculacion=CesantiaDet_TCL.NumVinculacion " +
                         "\t    And Liq.CodNomina between " + this.Motor.NombreParam("Periodo") + " And CesantiaDet_TCL.CodNomina " +
                         "\t    And Liq.ClaseConcepto not in('RI') " +
                         "\t    And Exists( " +
                         "\t\t    Select 'X' From GrupoProcedenciaDet_TCL gp " +
                         "\t\t    Where gp.CodProcedencia=Liq.CodProcedencia " +
                         "\t\t    And gp.CodGrupoProcedencia= " + this.Motor.NombreParam("Procedencias") + ") " +
                         "\t    ) " +
                         "      And CesantiaDet_TCL.CodFondo between " + this.Motor.CrearParam(this.dcUpdConsolidadas, "FondoIni") + " And " + this.Motor.CrearParam(this.dcUpdConsolidadas, "FondoFin") +
                         "      And (" + this.Motor.CrearParam(this.dcUpdConsolidadas, "TipoProceso") + "=2 Or CesantiaDet_TCL.Estado=2) " +
                         "      And CesantiaDet_TCL.CodNomina= " + this.Motor.CrearParam(this.dcUpdConsolidadas, "Liquidacion") +
                         "      And CesantiaDet_TCL.Procedencias= " + this.Motor.NombreParam("Procedencias");


                    //Aplicadas

                    this.dcUpdAplicadas.CommandText = "Update CesantiaDet_TCL \r\n" +
                     "   Set Aplicadas=(" +
                     "  SELECT SUM(liq.Valor * (CASE liq.ClaseConcepto WHEN 'RI' THEN -1 ELSE 1 END)) " +
                     "   From Liquidacion_TCL Liq, " +
                     "        Coleccion_TH Cl, " +
                     "        ColeccionConcepto_TCL ClC  " +
                     "   Where ClC.CodConcepto = Liq.CodConcepto " +
                     "    And Cl.CodColeccion = ClC.CodColeccion " +
                     "    And Cl.CodColeccion ='PROCESAN' " +
                     "    And Liq.NumVinculacion=CesantiaDet_TCL.NumVinculacion " +
                     "    And Liq.CodNomina between  " + this.Motor.CrearParam(this.dcUpdAplicadas, "Periodo", Periodo) + " And CesantiaDet_TCL.CodNomina " +
                     "    And Exists( " +
                     "       Select 'X' From GrupoProcedenciaDet_TCL gp " +
                     "       Where gp.CodProcedencia=Liq.CodProcedencia " +
                     "       And gp.CodGrupoProcedencia= " + this.Motor.CrearParam(this.dcUpdAplicadas, "Procedencias") + ") " +
                     "    ) " +
                     "   Where Exists ( " +
                     "    Select 'X' " +
                     "    From Liquidacion_TCL Liq, " +
                     "         Coleccion_TH Cl, " +
                     "         ColeccionConcepto_TCL ClC " +
                     "    Where ClC.CodConcepto = Liq.CodConcepto " +
                     "    And Cl.CodColeccion = ClC.CodColeccion " +
                     "    And Cl.CodColeccion ='PROCESAN' " +
                     "    And Liq.NumVinculacion=CesantiaDet_TCL.NumVinculacion " +
                     "    And Liq.CodNomina between " + this.Motor.NombreParam("Periodo") + " And CesantiaDet_TCL.CodNomina " +
                     "    And Exists( " +
                     "       Select 'X' From GrupoProcedenciaDet_TCL gp " +
                     "       Where gp.CodProcedencia=Liq.CodProcedencia " +
                     "       And gp.CodGrupoProcedencia= " + this.Motor.NombreParam("Procedencias") + ") " +
                     "    ) " +
                     "   And CesantiaDet_TCL.CodFondo between " + this.Motor.CrearParam(this.dcUpdAplicadas, "FondoIni") +
                     " And " + this.Motor.CrearParam(this.dcUpdAplicadas, "FondoFin") +
                     "  And (" + this.Motor.CrearParam(this.dcUpdAplicadas, "TipoProceso") + "=2 Or CesantiaDet_TCL.Estado=2) " +
                     "   And CesantiaDet_TCL.CodNomina= " + this.Motor.CrearParam(this.dcUpdAplicadas, "Liquidacion") +
                     "  And CesantiaDet_TCL.Procedencias= " + this.Motor.NombreParam("Procedencias");


                    break;

                case 2:
                    //Consolidado
                    Periodo = Periodo + "%";

                    // Consolidated: Periodo becomes YYYY% and the LIKE filter in both Consolidadas
                    // and the following Aplicadas text takes every liquidation code of the year,
                    // whatever the row's own CodNomina. The EXISTS guards and the
                    // TipoProceso-or-retired row filter match the monthly texts.
                    this.dcUpdConsolidadas.CommandText = "Update CesantiaDet_TCL \r\n" +
                         " Set Consolidadas=( " +
                         "   Select sum(Liq.Valor) " +
                         "   From Liquidacion_TCL Liq, " +
                         "\t    Coleccion_TH Cl, " +
                         "\t    ColeccionConcepto_TCL ClC " +
                         "   Where ClC.CodConcepto = Liq.CodConcepto " +
                         "   And Cl.CodColeccion = ClC.CodColeccion " +
                         "   And Cl.CodColeccion ='LIQCESAN' " +
                         "   And Liq.NumVinculacion=CesantiaDet_TCL.NumVinculacion " +
                         "   And Liq.CodNomina like " + this.Motor.CrearParam(this.dcUpdConsolidadas, "Periodo", Periodo) + " " +
                         "   And Liq.ClaseConcepto not in('RI') " +
                         "   And Exists( " +
                         "      Select 'X' From GrupoProcedenciaDet_TCL gp " +
                         "      Where gp.CodProcedencia=Liq.CodProcedencia " +
                         "      And gp.CodGrupoProcedencia= " + this.Motor.CrearParam(this.dcUpdConsolidadas, "Procedencias") + ") " +
                         "   ) " +
                         "  Where Exists ( " +
                         "   Select 'X' " +
                         "   From Liquidacion_TCL Liq, " +
                         "\t   Coleccion_TH Cl, " +
                         "     \t   ColeccionConcepto_TCL ClC " +
                         "   Where ClC.CodConcepto = Liq.CodConcepto " +
                         "   And Cl.CodColeccion = ClC.CodColeccion " +
                         "   And Cl.CodColeccion ='LIQCESAN' " +
                         "   And Liq.NumVinculacion=CesantiaDet_TCL.NumVinculacion " +
                         "   And Liq.CodNomina like " + this.Motor.NombreParam("Periodo") + " " +
                         "   And Liq.ClaseConcepto not in('RI') " +
                         "   And Exists( " +
                         "      Select 'X' From GrupoProcedenciaDet_TCL gp " +
                         "      Where gp.CodProcedencia=Liq.CodProcedencia " +
                         "      And gp.CodGrupoProcedencia= " + this.Motor.NombreParam("Procedencias") + ") " +
                         "   ) " +
                         "  And CesantiaDet_TCL.CodFondo between " + this.Motor.CrearParam(this.dcUpdConsolidadas, "FondoIni") + " And " + this.Motor.CrearParam(this.dcUpdConsolidadas, "FondoFin") +
                         "  And (" + this.Motor.CrearParam(this.dcUpdConsolidadas, "TipoProceso") + "=2 Or CesantiaDet_TCL.Estado=2) " +
                         "  And CesantiaDet_TCL.CodNomina= " + this.Motor.CrearParam(this.dcUpdConsolidadas, "Liquidacion") +
                         "  And CesantiaDet_TCL.Procedencias= " + this.Motor.NombreParam("Procedencias");


                    //Aplicadas

                    this.dcUpdAplicadas.CommandText = "Update CesantiaDet_TCL\r\n"+
                     "Set Aplicadas=(" +
                     "  SELECT SUM(liq.Valor * (CASE liq.ClaseConcepto WHEN 'RI' THEN -1 ELSE 1 END)) Valor " +
                     "   From Liquidacion_TCL Liq, " +
                     "        Coleccion_TH Cl, " +
                     "        ColeccionConcepto_TCL ClC  " +
                     "   Where ClC.CodConcepto = Liq.CodConcepto " +
                     "    And Cl.CodColeccion = ClC.CodColeccion " +
                     "    And Cl.CodColeccion ='PROCESAN' " +
                     "    And Liq.NumVinculacion=CesantiaDet_TCL.NumVinculacion " +
                     "    And Liq.CodNomina like " + this.Motor.CrearParam(this.dcUpdAplicadas, "Periodo", Periodo) + " " +
                     "   And Exists( " +
                     "       Select 'X' From GrupoProcedenciaDet_TCL gp " +
                     "       Where gp.CodProcedencia=Liq.CodProcedencia " +
                     "       And gp.CodGrupoProcedencia= " + this.Motor.CrearParam(this.dcUpdAplicadas, "Procedencias") + ") " +
                     "    ) " +
                     "   Where Exists ( " +
                     "    Select 'X' " +
                     "    From Liquidacion_TCL Liq, " +
                     "         Coleccion_TH Cl, " +
                     "         ColeccionConcepto_TCL ClC " +
                     "    Where ClC.CodConcepto = Liq.CodConcepto " +
                     "    And Cl.CodColeccion = ClC.CodColeccion " +
                     "    And Cl.CodColeccion ='PROCESAN' " +
                     "    And Liq.NumVinculacion=CesantiaDet_TCL.NumVinculacion " +
                     "    And Liq.CodNomina like " + this.Motor.NombreParam("Periodo") + " " +
                     "   And Exists( " +
                     "       Select 'X' From GrupoProcedenciaDet_TCL gp " +
                     "       Where gp.CodProcedencia=Liq.CodProcedencia " +
                     "       And gp.CodGrupoProcedencia= " + this.Motor.NombreParam("Procedencias") + ") " +
                     "    ) " +
                     "   And CesantiaDet_TCL.CodFondo between " + this.Motor.CrearParam(this.dcUpdAplicadas, "FondoIni") +
                     " And " + this.Motor.CrearParam(this.dcUpdAplicadas, "FondoFin") +
                     "  And (" + this.Motor.CrearParam(this.dcUpdAplicadas, "TipoProceso") + "=2 Or CesantiaDet_TCL.Estado=2) " +
                     "   And CesantiaDet_TCL.CodNomina= " + this.Motor.CrearParam(this.dcUpdAplicadas, "Liquidacion") +
                     "  And CesantiaDet_TCL.Procedencias= " + this.Motor.NombreParam("Procedencias");
                    break;
            }

        }
    }
}
