/*
 * Reads, writes and audits rows of NovOcasional_TCL, and answers the lookup and validation queries
 * around them on related tables. The constructor builds a set of parameterized commands once, all
 * on one shared connection; the insert, update, delete and select methods then only assign
 * parameter values with Motor.ValorParam and run the commands through Motor. Insertar, Actualizar
 * and Borrar all follow the same path: permission checks on Motor.Seguridad, the statement, a read
 * of the row into an audit dataset before or after it, and a Motor.Auditoria.Pista entry carrying
 * the serialized images. The commands, adapters and datasets are instance fields, so each call
 * overwrites the previous call's parameter values and results, and the DataSource properties
 * reflect only the most recent load. The remaining methods mostly build a one-off command, read a
 * scalar through Motor.LeerEscalar and turn it into a count, flag, code or total; a few work
 * through entity contexts instead of SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PP.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.CL.BD.Contexto;
using EvbeLio.HG.Modelo;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataObject Novedad. Contiene las instrucciones SQL necesarias para consultar, insertar, actualizar y borrar la informacion de este dataobject.
    /// </summary>
    public class NovOcasionalBD : BaseBD
    {


        #region Constantes

        /// <summary>
        /// Decimal codes of the same kind as the Origen column. The only one read inside this class
        /// is Origen_ProgramacionHoras, which InsertarNovedad writes into the model's ORIGEN.
        /// Nothing here references the others, so changing one of them has no effect on this
        /// class's SQL.
        /// </summary>
        public const decimal ON_INTERFAZ = 1;
        public const decimal ON_EMBARGOS = 2;
        public const decimal ON_VACACIONES = 3;
        public const decimal ON_LIQDEFINITIVA = 24;
        public const decimal Origen_CompensatorioProceso = 10;
        public const decimal Origen_CompensatorioDisfrute = 11;
        public const decimal Origen_Viaticos = 12;
        public const decimal Origen_Donacion = 13;
        public const decimal ON_INTEGRACIONES = 14;
        public const decimal ON_AUSENCIAS = 15;
        public const decimal Origen_ProgramacionHoras = 16;

        /// <summary>
        /// String codes of the same kind as CodConcepto. No method in this class reads either of
        /// them.
        /// </summary>
        public const string Concepto_Compensatorio = "COMPE";
        public const string Concepto_DescansoRemunerado = "DIDRLD";

        // Columns of the before-image written to the audit trail when novelties are deleted.
        private const string ColumnasAuditoriaBorrado = "NumVinculacion,CodConcepto,ClaseConcepto,FechaLiquidacion,FechaOcurrencia,Estado,Valor,Origen,DetOrigen,FechaCreacion,CodActoAdministrativo,ActoAdministrativoFecha,ActoAdministrativoNumero,TmpFechaReaj,TmpCodNomina, SecuenciaNovOcasional, Obs, NumVinculacionReferencia, CodDependenciaRef, TieneReferencia, CodTurnoLaboral, CODJUZGADO ";

        #endregion Constantes

        #region Atributos
        /// <summary>
        ///   Dataset con los registros consultados de la novedad
        /// </summary>
        private NovOcasionalDs dsNovOcasional;

        /// <summary>
        /// dataset auxiliar que se utiliza para guardar los registros a auditar
        /// </summary>
        private NovOcasionalDs dsNovOcasionalAuditoria;
        /// <summary>
        /// Prepared commands, all created on cnBD in the constructor with their SQL fixed there. A
        /// method that uses one only assigns parameter values before running it, so a value bound
        /// in one call stays on the command until a later call replaces it. dcUpdObs is the only
        /// one whose text is extended per call, and ActualizarCampoObservaciones restores that text
        /// afterwards.
        /// </summary>
        private IDbCommand dcIns,dcUpd,dcDel,dcDelDomi, dcSel, dcSelBorrarAuditoria, dcUpdAA, dcUpdObs;
        /// <summary>
        /// Connection shared by every prepared command and by most of the one-off commands built in
        /// the methods. The incapacidad and situación laboral checks instead create their own
        /// connection with Motor.CrearConnection.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// daDatos fills from dcSel, whose filter includes FechaLiquidacion. daDatosBorrarAuditoria
        /// fills from dcSelBorrarAuditoria, whose filter leaves FechaLiquidacion out. Each fill
        /// uses whatever parameter values its command last received.
        /// </summary>
        private IDbDataAdapter daDatos,daDatosBorrarAuditoria;
        /// <summary>
        /// dcSelFiltro, daFiltro and dsFiltro are not created in the constructor.
        /// CargarFiltroOrigen and CargarVinvulacionesConNovedad create them on each call, so
        /// DataSourceFiltro dereferences a null dsFiltro until CargarFiltroOrigen has run at least
        /// once.
        /// </summary>
        private IDbCommand dcSelFiltro;
        private IDbDataAdapter daFiltro;
        private NovOcasionalFltDs dsFiltro;
        /// <summary>
        /// Filled by CargarVinvulacionesConNovedad and exposed through DataSourceHorasE. It stays
        /// null until that method has run.
        /// </summary>
        private NovOcasionalHorasExtrasDs dsHorasExtras;

        /// <summary>
        /// When true, the Insertar overloads and the six-argument Seleccionar skip the table-level
        /// Permiso check. PermisoVinculacion still runs in Insertar. Actualizar and Borrar ignore
        /// this flag and always call Permiso.
        /// </summary>
        public bool EsHumanoEL
        {
            get; set;
        }


        #endregion Atributos

        #region Metodos Iniciales
        /// <summary>
        /// Constructor de la Clase de acceso a datos.
        /// </summary>
        /// <param name="MotorBD">Motor de la BD.</param>
        public NovOcasionalBD(Motor MotorBD): base(MotorBD)
        {
            // The two datasets are kept separate. dsNovOcasional holds the rows loaded by the
            // five-argument Seleccionar and is what DataSource returns. dsNovOcasionalAuditoria
            // receives the before and after images taken around writes, so auditing a write never
            // replaces the rows a caller is displaying.
            dsNovOcasional = new NovOcasionalDs();
            dsNovOcasionalAuditoria = new NovOcasionalDs();
            cnBD = Motor.CrearConnection();

            // The commands start without parameters. Each Motor.CrearParam call in the
            // text-building statements below returns the placeholder spliced into the SQL, under
            // the name that Motor.ValorParam later uses to bind a value.
            dcIns = Motor.CrearCommand(cnBD); dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD); dcDelDomi = Motor.CrearCommand(cnBD); 
            dcSel = Motor.CrearCommand(cnBD);
            dcSelBorrarAuditoria = Motor.CrearCommand(cnBD);
            dcUpdAA = Motor.CrearCommand(cnBD);
            dcUpdObs = Motor.CrearCommand(cnBD);

            daDatos = Motor.CrearDataAdapter(dcSel);
            daDatosBorrarAuditoria = Motor.CrearDataAdapter(dcSelBorrarAuditoria);

            // Twenty-five columns, each with one placeholder, in matching order. FechaCreacion is
            // selected by dcSel but not written here. This command is reused, so every Insertar
            // overload assigns all twenty-five values and nothing from an earlier insert is
            // carried into the next.
            dcIns.CommandText = "Insert into NovOcasional_TCL(NumVinculacion,CodConcepto,ClaseConcepto,FechaLiquidacion,FechaOcurrencia,Estado,Valor,Origen,DetOrigen,CodActoAdministrativo,ActoAdministrativoFecha,ActoAdministrativoNumero,TmpFechaReaj,TmpCodNomina, SecuenciaNovOcasional, Obs, NumVinculacionReferencia, CodDependenciaRef, Usuario, TieneReferencia,CodTurnoLaboral, CODJUZGADO, ESRELIQUIDACION, CODCENTROCOSTO, CODAREA) " +
                                     "values(" + Motor.CrearParam(dcIns, "NumVinculacion") +
                                     "," + Motor.CrearParam(dcIns, "CodConcepto") +
                                     "," + Motor.CrearParam(dcIns, "ClaseConcepto") +
                                     "," + Motor.CrearParam(dcIns, "FechaLiquidacion") +
                                     "," + Motor.CrearParam(dcIns, "FechaOcurrencia") +
                                     "," + Motor.CrearParam(dcIns, "Estado") +
                                     "," + Motor.CrearParam(dcIns, "Valor") +
                                     "," + Motor.CrearParam(dcIns, "Origen") +
                                     "," + Motor.CrearParam(dcIns, "DetOrigen") +
                                     ","+ Motor.CrearParam(dcIns, "CodActoAdministrativo") +
                                     ","+ Motor.CrearParam(dcIns, "ActoAdministrativoFecha") +
                                     ","+ Motor.CrearParam(dcIns, "ActoAdministrativoNumero") +
                                     "," + Motor.CrearParam(dcIns, "TmpFechaReaj") +
                                     "," + Motor.CrearParam(dcIns, "TmpCodNomina") +
                                     "," + Motor.CrearParam(dcIns, "SecuenciaNovOcasional") +
                                     "," + Motor.CrearParam(dcIns, "Obs") +
                                     "," + Motor.CrearParam(dcIns, "NumVinculacionReferencia") +
                                     "," + Motor.CrearParam(dcIns, "CodDependenciaRef") +
                                     "," + Motor.CrearParam(dcIns, "Usuario") +
                                     ", " + Motor.CrearParam(dcIns, "TieneReferencia") +
                                     "," + Motor.CrearParam(dcIns, "CodTurnoLaboral") +
                                     "," + Motor.CrearParam(dcIns, "CodJuzgado") +
                                     "," + Motor.CrearParam(dcIns, "ESRELIQUIDACION") +
                                     "," + Motor.CrearParam(dcIns, "CODCENTROCOSTO") +
                                     "," + Motor.CrearParam(dcIns, "CODAREA") +")";

            // Rows are matched on NumVinculacion, CodConcepto, ClaseConcepto and
            // SecuenciaNovOcasional only, so FechaLiquidacion and FechaOcurrencia are ordinary
            // updatable columns here. The same four columns form the key of dcDel and
            // dcSelBorrarAuditoria. DetOrigen and FechaCreacion are not in the SET list and keep
            // their stored values.
            dcUpd.CommandText = "Update NovOcasional_TCL set " +
                                        "FechaOcurrencia=" + Motor.CrearParam(dcUpd, "FechaOcurrencia") +
                                        ",FechaLiquidacion=" + Motor.CrearParam(dcUpd, "FechaLiquidacion") +
                                        ",Estado=" + Motor.CrearParam(dcUpd, "Estado") +
                                        ",Valor=" + Motor.CrearParam(dcUpd, "Valor") +
                                        ",Origen=" + Motor.CrearParam(dcUpd, "Origen") +
                                        ",CodActoAdministrativo=" + Motor.CrearParam(dcUpd, "CodActoAdministrativo") +
                                        ",ActoAdministrativoFecha=" + Motor.CrearParam(dcUpd, "ActoAdministrativoFecha") +
                                        ",ActoAdministrativoNumero=" + Motor.CrearParam(dcUpd, "ActoAdministrativoNumero") +
                                        ",TmpFechaReaj=" + Motor.CrearParam(dcUpd, "TmpFechaReaj") +
                                        ",TmpCodNomina=" + Motor.CrearParam(dcUpd, "TmpCodNomina") +
                                        ",Obs=" + Motor.CrearParam(dcUpd, "Obs") +
                                        ",CodTurnoLaboral=" + Motor.CrearParam(dcUpd, "CodTurnoLaboral") +
                                        ",NumVinculacionReferencia=" + Motor.CrearParam(dcUpd, "NumVinculacionReferencia") +
                                        ",CodDependenciaRef= " + Motor.CrearParam(dcUpd, "CodDependenciaRef") +
                                        ",Usuario= " + Motor.CrearParam(dcUpd, "Usuario") +
                                        ",TieneReferencia= " + Motor.CrearParam(dcUpd, "TieneReferencia") +
                                        ",CodJuzgado= " + Motor.CrearParam(dcUpd, "CodJuzgado") +
                                        ",ESRELIQUIDACION= " + Motor.CrearParam(dcUpd, "ESRELIQUIDACION") +
                                        ",CodCentroCosto= " + Motor.CrearParam(dcUpd, "CodCentroCosto") +
                                        ",CodArea= " + Motor.CrearParam(dcUpd, "CodArea") +
                                    " where NumVinculacion=" + Motor.CrearParam(dcUpd, "NumVinculacion") +
                                      " And CodConcepto=" + Motor.CrearParam(dcUpd, "CodConcepto") +
                                      " And ClaseConcepto=" + Motor.CrearParam(dcUpd, "ClaseConcepto") +
                                      " And SecuenciaNovOcasional=" + Motor.CrearParam(dcUpd, "SecuenciaNovOcasional");

            // Deletes by the same four-column key as dcUpd. FechaLiquidacion plays no part in
            // choosing the rows.
            dcDel.CommandText = "Delete from NovOcasional_TCL " +
                                    " where NumVinculacion=" + Motor.CrearParam(dcDel, "NumVinculacion") +
                                    " And CodConcepto=" + Motor.CrearParam(dcDel, "CodConcepto") +
                                    " And ClaseConcepto=" + Motor.CrearParam(dcDel, "ClaseConcepto") +
                                    " And SecuenciaNovOcasional=" + Motor.CrearParam(dcDel, "SecuenciaNovOcasional");

            // Unlike dcDel, this delete has no sequence in its filter. It removes every row of the
            // vinculación with the given concept, Origen and DetOrigen whose Estado is 'R' and
            // whose ClaseConcepto is 'VN', and leaves rows in other states or classes.
            // BorrarDominical repeats this filter in its audit query, so the two have to change
            // together.
            dcDelDomi.CommandText = " DELETE FROM NOVOCASIONAL_TCL " +
                                    " WHERE  NUMVINCULACION = " + Motor.CrearParam(dcDelDomi, "NumVinculacion") +
                                    " And ESTADO = 'R' " +
                                    " And CLASECONCEPTO = 'VN' " +
                                    " And CODCONCEPTO = " + Motor.CrearParam(dcDelDomi, "CodConcepto") +
                                    " And ORIGEN = " + Motor.CrearParam(dcDelDomi, "Origen") +
                                    " AND DETORIGEN = " + Motor.CrearParam(dcDelDomi, "DetOrigen");

            // Valor goes through Motor.Sql.TruncNumeric2 and is aliased back to Valor, so the
            // dataset column keeps its name. The filter adds FechaLiquidacion to the four-column
            // key, so after an update that moves FechaLiquidacion the row is found only with the
            // new date. Actualizar relies on this when it reads the after-image with the date it
            // has just written.
            dcSel.CommandText = "Select NumVinculacion,CodConcepto,ClaseConcepto,FechaLiquidacion,FechaOcurrencia,Estado, " + Motor.Sql.TruncNumeric2("Valor") + " Valor,Origen,DetOrigen,FechaCreacion,CodActoAdministrativo,ActoAdministrativoFecha,ActoAdministrativoNumero,TmpFechaReaj,TmpCodNomina, SecuenciaNovOcasional, Obs, NumVinculacionReferencia, CodDependenciaRef, TieneReferencia,CodTurnoLaboral, CODJUZGADO, ESRELIQUIDACION, CODCENTROCOSTO, CODAREA " +
                                    " from NovOcasional_TCL " +
                                    " where NumVinculacion=" + Motor.CrearParam(dcSel, "NumVinculacion") +
                                    " And CodConcepto=" + Motor.CrearParam(dcSel, "CodConcepto") +
                                    " And ClaseConcepto=" + Motor.CrearParam(dcSel, "ClaseConcepto") +
                                    " And FechaLiquidacion=" + Motor.CrearParam(dcSel, "FechaLiquidacion") +
                                    " And SecuenciaNovOcasional=" + Motor.CrearParam(dcSel, "SecuenciaNovOcasional");

            // Same key as dcUpd and dcDel, without FechaLiquidacion, so the row can be read before
            // an update or delete whatever its stored date. It selects ColumnasAuditoriaBorrado,
            // which lacks ESRELIQUIDACION, CODCENTROCOSTO and CODAREA, and does not truncate
            // Valor. Before-images read through this command therefore carry three fewer columns
            // than the after-images read through dcSel.
            dcSelBorrarAuditoria.CommandText = "Select " + ColumnasAuditoriaBorrado +
                                    " from NovOcasional_TCL " +
                                    " where NumVinculacion=" + Motor.CrearParam(dcSelBorrarAuditoria, "NumVinculacion") +
                                    " And CodConcepto=" + Motor.CrearParam(dcSelBorrarAuditoria, "CodConcepto") +
                                    " And ClaseConcepto=" + Motor.CrearParam(dcSelBorrarAuditoria, "ClaseConcepto") +
                                    " And SecuenciaNovOcasional=" + Motor.CrearParam(dcSelBorrarAuditoria, "SecuenciaNovOcasional");

            // Matches on vinculación, concept, Origen and DetOrigen, without ClaseConcepto or
            // sequence, so one call can set the acto administrativo on several rows at once.
            dcUpdAA.CommandText = "UPDATE NovOcasional_TCL SET CodActoAdministrativo = " + Motor.CrearParam(dcUpdAA, "CodActoAdministrativo") +
                                 ",  ActoAdministrativoFecha = " + Motor.CrearParam(dcUpdAA, "ActoAdministrativoFecha") +
                                 ",  ActoAdministrativoNumero = " + Motor.CrearParam(dcUpdAA, "ActoAdministrativoNumero") +
                                 " WHERE NumVinculacion = " + Motor.CrearParam(dcUpdAA, "NumVinculacion") +
                                 " AND CodConcepto = " + Motor.CrearParam(dcUpdAA, "CodConcepto") +
                                 " AND Origen = " + Motor.CrearParam(dcUpdAA, "Origen") +
                                 " AND DetOrigen = " + Motor.CrearParam(dcUpdAA, "DetOrigen");

            // The new Obs keeps the first 14 characters of the trimmed stored text and appends
            // NuevaObs, joined with the concatenation operator that Motor.Sql.Concat supplies. The
            // LIKE pattern is '%' followed by the Obs parameter, with no trailing wildcard, so it
            // selects rows whose Obs ends with that text. Example: stored 'ABCDEFGHIJKLMNOP' with
            // Obs 'NOP' and NuevaObs 'Z' matches and becomes 'ABCDEFGHIJKLMNZ'. The NumVinculacion
            // restriction is appended on each call.
            dcUpdObs.CommandText = "UPDATE NovOcasional_TCL SET Obs = SUBSTR(TRIM(OBS)," + "1,14)" +
                                   Motor.Sql.Concat() +
                                   Motor.CrearParam(dcUpdObs, "NuevaObs") +
                                   " WHERE Origen = " + Motor.CrearParam(dcUpdObs, "Origen") +
                                   " and DetOrigen = " + Motor.CrearParam(dcUpdObs, "DetOrigen") +
                                   " and Obs LIKE '%'" + Motor.Sql.Concat() +
                                   Motor.CrearParam(dcUpdObs, "Obs") +
                                   " and FechaLiquidacion = " + Motor.CrearParam(dcUpdObs, "FechaLiquidacion") +
                                   " and FechaOcurrencia = " + Motor.CrearParam(dcUpdObs, "FechaOcurrencia");
        }
         
        #region Dispose
        /// <summary>
        /// Releases the connection, the select dataset and seven of the commands only when
        /// disposing is true. The references are cleared in either case before the base class runs.
        /// After disposal, methods that use these fields find null references.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsNovOcasional.Dispose();
                dcIns.Dispose(); dcUpd.Dispose(); dcDel.Dispose(); dcDelDomi.Dispose(); dcSel.Dispose(); dcUpdAA.Dispose(); dcUpdObs.Dispose();
            }
            cnBD = null;
            dsNovOcasional = null;
            dcIns = null; dcUpd = null; dcDel = null;dcDelDomi = null; dcSel = null; dcUpdAA = null;  dcUpdObs = null;

            base.Dispose(disposing);
        }
        #endregion Dispose

        #endregion Metodos Iniciales
        /// <summary>
        /// Metodo que inserta un objeto de tipo NovOcasional 
        /// </summary>
        public void Insertar(decimal NumVinculacion,string CodConcepto,string ClaseConcepto,DateTime FechaLiquidacion,DateTime FechaOcurrencia,string Estado,decimal Valor,decimal Origen,decimal DetOrigen,object CodActoAdministrativo,object ActoAdministrativoFecha,object ActoAdministrativoNumero,object TmpFechaReaj,string TmpCodNomina, decimal SecuenciaNovOcasional, object oObs, string EsReliq = "N", object oCodCentroCosto = null, object oCodArea = null)
        {
            // The three Insertar overloads differ in which optional columns they accept. This one
            // binds DBNull for the reference, user, turno and juzgado columns and takes
            // ESRELIQUIDACION from EsReliq, which defaults to 'N'. After the insert it reads the
            // new row back into the audit dataset and logs it with action 'I'.
            if (!EsHumanoEL) Motor.Seguridad.Permiso("NovOcasional", "I");

            // A null or whitespace-only value becomes DBNull, so '   ' stores NULL rather than
            // spaces. Any other object is bound unchanged.
            if (oCodCentroCosto == null || string.IsNullOrWhiteSpace(oCodCentroCosto.ToString()))
                oCodCentroCosto = DBNull.Value;

            if (oCodArea == null || string.IsNullOrWhiteSpace(oCodArea.ToString()))
                oCodArea = DBNull.Value;

            // The vinculación-level check runs even when EsHumanoEL skipped the table-level one.
            // It runs before any value is bound or any SQL runs.
            Motor.Seguridad.PermisoVinculacion(NumVinculacion);
            
            Motor.ValorParam(dcIns, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcIns, "CodConcepto", CodConcepto);
            Motor.ValorParam(dcIns, "ClaseConcepto", ClaseConcepto);
            Motor.ValorParam(dcIns, "FechaLiquidacion", FechaLiquidacion);
            Motor.ValorParam(dcIns, "FechaOcurrencia", FechaOcurrencia);
            Motor.ValorParam(dcIns, "Estado", Estado);
            Motor.ValorParam(dcIns, "Valor", Valor);
            Motor.ValorParam(dcIns, "Origen", Origen);
            Motor.ValorParam(dcIns, "DetOrigen", DetOrigen);
            
            Motor.ValorParam(dcIns, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcIns, "ActoAdministrativoFecha", ActoAdministrativoFecha);
            Motor.ValorParam(dcIns, "ActoAdministrativoNumero", ActoAdministrativoNumero);
            Motor.ValorParam(dcIns, "TmpFechaReaj", TmpFechaReaj);
            Motor.ValorParam(dcIns, "TmpCodNomina", TmpCodNomina);
            Motor.ValorParam(dcIns, "SecuenciaNovOcasional", SecuenciaNovOcasional);
            Motor.ValorParam(dcIns, "Obs", oObs);

            // This overload has no inputs for these columns, so it binds DBNull to them
            // explicitly. If they were left unset, the shared command would keep the values bound
            // by the previous insert.
            Motor.ValorParam(dcIns, "NumVinculacionReferencia",DBNull.Value);
            Motor.ValorParam(dcIns, "CodDependenciaRef", DBNull.Value);
            Motor.ValorParam(dcIns, "Usuario", DBNull.Value);
            Motor.ValorParam(dcIns, "TieneReferencia", DBNull.Value);
            Motor.ValorParam(dcIns, "CodTurnoLaboral", DBNull.Value);
            Motor.ValorParam(dcIns, "CodJuzgado", DBNull.Value);
            Motor.ValorParam(dcIns, "ESRELIQUIDACION", EsReliq);
            Motor.ValorParam(dcIns, "CODCENTROCOSTO", oCodCentroCosto);
            Motor.ValorParam(dcIns, "CODAREA", oCodArea);

            Motor.EjecutarNoQuery(dcIns);

            // Reads the inserted row back with the exact five-column key just written, so the
            // audit entry records the row as stored, FechaCreacion included. The read is skipped
            // when the provider is OracleClient and a transaction is active; the serialized table
            // is then whatever the audit dataset already held.
            Seleccionar(NumVinculacion, CodConcepto, ClaseConcepto, FechaLiquidacion, SecuenciaNovOcasional, true);
            string auditoria = Motor.Auditoria.SerializarJson(dsNovOcasionalAuditoria.Tables["NovOcasional_TCL"]);

            // Logged under module 'CL' and table 'NovOcasional' with only a new image. Actualizar
            // also passes an original image, and Borrar passes an empty new image.
            Motor.Auditoria.Pista(NumVinculacion, "CL", "NovOcasional", "I", auditoria);

        }

        /// <summary>
        /// Metodo que inserta un objeto de tipo NovOcasional verificando la condicion
        /// </summary>
        public void Insertar(decimal NumVinculacion, string CodConcepto, string ClaseConcepto, DateTime FechaLiquidacion, DateTime FechaOcurrencia, string Estado, decimal Valor, decimal Origen, decimal DetOrigen, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, object TmpFechaReaj, string TmpCodNomina, decimal SecuenciaNovOcasional, object oObs, object oCodTurnoLaboral, object oVinculacionReferencia, object oCodDependenciaRef, object oTieneReferencia, string EsReliq = "N", object oCodCentroCosto = null, object oCodArea = null)
        {
            // Adds turno, reference vinculación, reference dependency and TieneReferencia to the
            // first overload's inputs. It stores the Motor.Certificado user in Usuario instead of
            // NULL. CodJuzgado is still bound as DBNull; the next overload takes it as an
            // argument.
            if (!EsHumanoEL) Motor.Seguridad.Permiso("NovOcasional", "I");

            // The same null-or-blank rule used for cost centre and area is applied to each
            // optional reference input before binding.
            if (oCodTurnoLaboral == null || string.IsNullOrWhiteSpace(oCodTurnoLaboral.ToString()))
                oCodTurnoLaboral = DBNull.Value;

            if (oVinculacionReferencia == null || string.IsNullOrWhiteSpace(oVinculacionReferencia.ToString()))
                oVinculacionReferencia = DBNull.Value;

            if (oCodDependenciaRef == null || string.IsNullOrWhiteSpace(oCodDependenciaRef.ToString()))
                oCodDependenciaRef = DBNull.Value;

            if (oTieneReferencia == null || string.IsNullOrWhiteSpace(oTieneReferencia.ToString()))
                oTieneReferencia = DBNull.Value;

            if (oCodCentroCosto == null || string.IsNullOrWhiteSpace(oCodCentroCosto.ToString()))
                oCodCentroCosto = DBNull.Value;

            if (oCodArea == null || string.IsNullOrWhiteSpace(oCodArea.ToString()))
                oCodArea = DBNull.Value;

            Motor.Seguridad.PermisoVinculacion(NumVinculacion);

            Motor.ValorParam(dcIns, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcIns, "CodConcepto", CodConcepto);
            Motor.ValorParam(dcIns, "ClaseConcepto", ClaseConcepto);
            Motor.ValorParam(dcIns, "FechaLiquidacion", FechaLiquidacion);
            Motor.ValorParam(dcIns, "FechaOcurrencia", FechaOcurrencia);
            Motor.ValorParam(dcIns, "Estado", Estado);
            Motor.ValorParam(dcIns, "Valor", Valor);
            Motor.ValorParam(dcIns, "Origen", Origen);
            Motor.ValorParam(dcIns, "DetOrigen", DetOrigen);
            if (CodActoAdministrativo == DBNull.Value)
                Motor.ValorParam(dcIns, "CodActoAdministrativo", DBNull.Value);
            else
                Motor.ValorParam(dcIns, "CodActoAdministrativo", CodActoAdministrativo);

            // Any value other than DBNull is turned into text and parsed back with DateTime.Parse
            // under the current culture. A boxed DateTime keeps its date and time to the second. A
            // string must be in a format that culture accepts, and a null argument throws when
            // ToString is called.
            if (ActoAdministrativoFecha == DBNull.Value)
                Motor.ValorParam(dcIns, "ActoAdministrativoFecha", DBNull.Value);
            else
            {
                DateTime oFechaActoAdministrativo = DateTime.Parse(ActoAdministrativoFecha.ToString());
                Motor.ValorParam(dcIns, "ActoAdministrativoFecha", oFechaActoAdministrativo);
            }

            Motor.ValorParam(dcIns, "ActoAdministrativoNumero", ActoAdministrativoNumero);
            Motor.ValorParam(dcIns, "TmpFechaReaj", TmpFechaReaj);
            Motor.ValorParam(dcIns, "TmpCodNomina", TmpCodNomina);
            Motor.ValorParam(dcIns, "SecuenciaNovOcasional", SecuenciaNovOcasional);
            Motor.ValorParam(dcIns, "Obs", oObs);
            Motor.ValorParam(dcIns, "CodTurnoLaboral", oCodTurnoLaboral);
            Motor.ValorParam(dcIns, "NumVinculacionReferencia", oVinculacionReferencia);
            Motor.ValorParam(dcIns, "CodDependenciaRef", oCodDependenciaRef);
            // Usuario is taken from Motor.Certificado, not from an argument.
            Motor.ValorParam(dcIns, "Usuario", Motor.Certificado.Usuario);
            Motor.ValorParam(dcIns, "TieneReferencia", oTieneReferencia);
            Motor.ValorParam(dcIns, "CodJuzgado", DBNull.Value);
            Motor.ValorParam(dcIns, "ESRELIQUIDACION", EsReliq);
            Motor.ValorParam(dcIns, "CODCENTROCOSTO", oCodCentroCosto);
            Motor.ValorParam(dcIns, "CODAREA", oCodArea);

            Motor.EjecutarNoQuery(dcIns);

            Seleccionar(NumVinculacion, CodConcepto, ClaseConcepto, FechaLiquidacion, SecuenciaNovOcasional, true);
            string auditoria = Motor.Auditoria.SerializarJson(dsNovOcasionalAuditoria.Tables["NovOcasional_TCL"]);

            Motor.Auditoria.Pista(NumVinculacion, "CL", "NovOcasional", "I", auditoria); 
        }

        /// <summary>
        /// Metodo que inserta un objeto de tipo NovOcasional verificando la condicion, incluyendo el juzgado
        /// </summary>
        public void Insertar(decimal NumVinculacion, string CodConcepto, string ClaseConcepto, DateTime FechaLiquidacion, DateTime FechaOcurrencia, string Estado, decimal Valor, decimal Origen, decimal DetOrigen, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, object TmpFechaReaj, string TmpCodNomina, decimal SecuenciaNovOcasional, object oObs, object oCodTurnoLaboral, object oVinculacionReferencia, object oCodDependenciaRef, object oTieneReferencia, object codJuzgado, string EsReliq = "N", object oCodCentroCosto = null, object oCodArea = null)
        {
             // Identical to the previous overload except that codJuzgado is bound as given. Unlike
             // the other optional inputs it is not normalised, so a blank string is stored as text
             // and a null reaches Motor.ValorParam as null.
             if (!EsHumanoEL) Motor.Seguridad.Permiso("NovOcasional", "I");

            if (oCodTurnoLaboral == null || string.IsNullOrWhiteSpace(oCodTurnoLaboral.ToString()))
                oCodTurnoLaboral = DBNull.Value;

            if (oVinculacionReferencia == null || string.IsNullOrWhiteSpace(oVinculacionReferencia.ToString()))
                oVinculacionReferencia = DBNull.Value;

            if (oCodDependenciaRef == null || string.IsNullOrWhiteSpace(oCodDependenciaRef.ToString()))
                oCodDependenciaRef = DBNull.Value;

            if (oTieneReferencia == null || string.IsNullOrWhiteSpace(oTieneReferencia.ToString()))
                oTieneReferencia = DBNull.Value;

            if (oCodCentroCosto == null || string.IsNullOrWhiteSpace(oCodCentroCosto.ToString()))
                oCodCentroCosto = DBNull.Value;

            if (oCodArea == null || string.IsNullOrWhiteSpace(oCodArea.ToString()))
                oCodArea = DBNull.Value;

            Motor.Seguridad.PermisoVinculacion(NumVinculacion);

            Motor.ValorParam(dcIns, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcIns, "CodConcepto", CodConcepto);
            Motor.ValorParam(dcIns, "ClaseConcepto", ClaseConcepto);
            Motor.ValorParam(dcIns, "FechaLiquidacion", FechaLiquidacion);
            Motor.ValorParam(dcIns, "FechaOcurrencia", FechaOcurrencia);
            Motor.ValorParam(dcIns, "Estado", Estado);
            Motor.ValorParam(dcIns, "Valor", Valor);
            Motor.ValorParam(dcIns, "Origen", Origen);
            Motor.ValorParam(dcIns, "DetOrigen", DetOrigen);
            if (CodActoAdministrativo == DBNull.Value)
                Motor.ValorParam(dcIns, "CodActoAdministrativo", DBNull.Value);
            else
                Motor.ValorParam(dcIns, "CodActoAdministrativo", CodActoAdministrativo);

            if (ActoAdministrativoFecha == DBNull.Value)
                Motor.ValorParam(dcIns, "ActoAdministrativoFecha", DBNull.Value);
            else
            {
                DateTime oFechaActoAdministrativo = DateTime.Parse(ActoAdministrativoFecha.ToString());
                Motor.ValorParam(dcIns, "ActoAdministrativoFecha", oFechaActoAdministrativo);
            }

            Motor.ValorParam(dcIns, "ActoAdministrativoNumero", ActoAdministrativoNumero);
            Motor.ValorParam(dcIns, "TmpFechaReaj", TmpFechaReaj);
            Motor.ValorParam(dcIns, "TmpCodNomina", TmpCodNomina);
            Motor.ValorParam(dcIns, "SecuenciaNovOcasional", SecuenciaNovOcasional);
            Motor.ValorParam(dcIns, "Obs", oObs);
            Motor.ValorParam(dcIns, "CodTurnoLaboral", oCodTurnoLaboral);
            Motor.ValorParam(dcIns, "NumVinculacionReferencia", oVinculacionReferencia);
            Motor.ValorParam(dcIns, "CodDependenciaRef", oCodDependenciaRef);
            Motor.ValorParam(dcIns, "Usuario", Motor.Certificado.Usuario);
            Motor.ValorParam(dcIns, "TieneReferencia", oTieneReferencia);
            Motor.ValorParam(dcIns, "CodJuzgado", codJuzgado);
            Motor.ValorParam(dcIns, "ESRELIQUIDACION", EsReliq);
            Motor.ValorParam(dcIns, "CODCENTROCOSTO", oCodCentroCosto);
            Motor.ValorParam(dcIns, "CODAREA", oCodArea);

            Motor.EjecutarNoQuery(dcIns);

            Seleccionar(NumVinculacion, CodConcepto, ClaseConcepto, FechaLiquidacion, SecuenciaNovOcasional, true);
            string auditoria = Motor.Auditoria.SerializarJson(dsNovOcasionalAuditoria.Tables["NovOcasional_TCL"]);

            Motor.Auditoria.Pista(NumVinculacion, "CL", "NovOcasional", "I", auditoria);
        }


        /// <summary>
        /// Metodo que actualiza un objeto de tipo NovOcasional 
        /// </summary>
        public void Actualizar(decimal NumVinculacion,string CodConcepto,string ClaseConcepto,DateTime FechaLiquidacion,DateTime FechaOcurrencia,string Estado,decimal Valor,decimal Origen,decimal DetOrigen,object CodActoAdministrativo,object ActoAdministrativoFecha,object ActoAdministrativoNumero,object TmpFechaReaj,string TmpCodNomina, decimal SecuenciaNovOcasional, object oObs, object CodTurnoLaboral, object oVinculacionReferencia, object oCodDependenciaRef, object oTieneReferencia, object oCentroCosto = null, object CodArea = null)
        {
            // Both permission checks run unconditionally, even when EsHumanoEL is set, and before
            // any argument is normalised.
            Motor.Seguridad.Permiso("NovOcasional", "U");
            Motor.Seguridad.PermisoVinculacion(NumVinculacion);


            // Every optional input, including the acto administrativo fields, TmpFechaReaj and
            // Obs, becomes DBNull when null or blank. An update with an empty observation
            // therefore stores NULL in Obs rather than spaces.
            if (CodTurnoLaboral == null || string.IsNullOrWhiteSpace(CodTurnoLaboral.ToString()))
                CodTurnoLaboral = DBNull.Value;

            if (oVinculacionReferencia == null || string.IsNullOrWhiteSpace(oVinculacionReferencia.ToString()))
                oVinculacionReferencia = DBNull.Value;

            if (oCodDependenciaRef == null || string.IsNullOrWhiteSpace(oCodDependenciaRef.ToString()))
                oCodDependenciaRef = DBNull.Value;

            if (oTieneReferencia == null || string.IsNullOrWhiteSpace(oTieneReferencia.ToString()))
                oTieneReferencia = DBNull.Value;

            if (oCentroCosto == null || string.IsNullOrWhiteSpace(oCentroCosto.ToString()))
                oCentroCosto = DBNull.Value;

            if (CodArea == null || string.IsNullOrWhiteSpace(CodArea.ToString()))
                CodArea = DBNull.Value;

            if (CodActoAdministrativo == null || string.IsNullOrWhiteSpace(CodActoAdministrativo.ToString()))
                CodActoAdministrativo = DBNull.Value;

            if (ActoAdministrativoFecha == null || string.IsNullOrWhiteSpace(ActoAdministrativoFecha.ToString()))
                ActoAdministrativoFecha = DBNull.Value;

            if (ActoAdministrativoNumero == null || string.IsNullOrWhiteSpace(ActoAdministrativoNumero.ToString()))
                ActoAdministrativoNumero = DBNull.Value;

            if (TmpFechaReaj == null || string.IsNullOrWhiteSpace(TmpFechaReaj.ToString()))
                TmpFechaReaj = DBNull.Value;

            if (oObs == null || string.IsNullOrWhiteSpace(oObs.ToString()))
                oObs = DBNull.Value;

            Motor.ValorParam(dcUpd, "Estado", Estado);
            Motor.ValorParam(dcUpd, "Valor", Valor);
            Motor.ValorParam(dcUpd, "Origen", Origen);
            Motor.ValorParam(dcUpd, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcUpd, "ActoAdministrativoFecha", ActoAdministrativoFecha);
            Motor.ValorParam(dcUpd, "ActoAdministrativoNumero", ActoAdministrativoNumero);
            Motor.ValorParam(dcUpd, "TmpFechaReaj", TmpFechaReaj);
            Motor.ValorParam(dcUpd, "NumVinculacion",NumVinculacion);
            Motor.ValorParam(dcUpd, "CodConcepto",CodConcepto);
            Motor.ValorParam(dcUpd, "ClaseConcepto",ClaseConcepto);
            Motor.ValorParam(dcUpd, "FechaLiquidacion",FechaLiquidacion);
            Motor.ValorParam(dcUpd, "FechaOcurrencia",FechaOcurrencia);
            Motor.ValorParam(dcUpd, "TmpCodNomina",TmpCodNomina);
            Motor.ValorParam(dcUpd, "SecuenciaNovOcasional",SecuenciaNovOcasional);
            Motor.ValorParam(dcUpd, "Obs",oObs);
            Motor.ValorParam(dcUpd, "CodTurnoLaboral",CodTurnoLaboral);
            Motor.ValorParam(dcUpd, "NumVinculacionReferencia", oVinculacionReferencia);
            Motor.ValorParam(dcUpd, "CodDependenciaRef", oCodDependenciaRef);
            Motor.ValorParam(dcUpd, "Usuario", Motor.Certificado.Usuario);
            Motor.ValorParam(dcUpd, "TieneReferencia", oTieneReferencia);
            // This overload always binds NULL to CodJuzgado and 'N' to ESRELIQUIDACION, so an
            // update through it overwrites whatever the row held in those two columns. The
            // overload below takes both values from the caller.
            Motor.ValorParam(dcUpd, "CodJuzgado", DBNull.Value);
            Motor.ValorParam(dcUpd, "CodCentroCosto", oCentroCosto);
            Motor.ValorParam(dcUpd, "CodArea", CodArea);
            Motor.ValorParam(dcUpd, "ESRELIQUIDACION", "N");

            // The before-image is read through dcSelBorrarAuditoria, which is keyed without
            // FechaLiquidacion, because the update may change that date and the new value would
            // not find the stored row. This separate command also leaves the values already bound
            // to dcUpd intact. The read has to come before EjecutarNoQuery, since afterwards the
            // row already holds the new values.
            Seleccionar(NumVinculacion, CodConcepto, ClaseConcepto, SecuenciaNovOcasional, true);
            string auditoriaOriginal = Motor.Auditoria.SerializarJson(dsNovOcasionalAuditoria.Tables["NovOcasional_TCL"]);
            Motor.EjecutarNoQuery(dcUpd);
            // The after-image is read through dcSel with the new FechaLiquidacion. Both images
            // come from the same audit dataset, so the original JSON must already be captured in a
            // string before this second read refills it.
            Seleccionar(NumVinculacion, CodConcepto, ClaseConcepto, FechaLiquidacion, SecuenciaNovOcasional, true);

            string auditoria = Motor.Auditoria.SerializarJson(dsNovOcasionalAuditoria.Tables["NovOcasional_TCL"]);

            // Action 'U' is logged with the new image first and the original second.
            Motor.Auditoria.Pista(NumVinculacion, "CL", "NovOcasional", "U", auditoria, auditoriaOriginal);
      
        }

        /// <summary>
        /// Metodo que actualiza un objeto de tipo NovOcasional 
        /// </summary>
        public void Actualizar(decimal NumVinculacion, string CodConcepto, string ClaseConcepto, DateTime FechaLiquidacion, DateTime FechaOcurrencia, string Estado, decimal Valor, decimal Origen, decimal DetOrigen, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, object TmpFechaReaj, string TmpCodNomina, decimal SecuenciaNovOcasional, object oObs, object CodTurnoLaboral, object oVinculacionReferencia, object oCodDependenciaRef, object oTieneReferencia, object codJuzgado, string EsReliq, object oCentroCosto = null, object CodArea = null)
        {
            // Same sequence as the previous Actualizar, except that codJuzgado is normalised like
            // the other optional inputs and ESRELIQUIDACION comes from EsReliq, so the caller
            // decides both columns.
            Motor.Seguridad.Permiso("NovOcasional", "U");
            Motor.Seguridad.PermisoVinculacion(NumVinculacion);


            if (CodTurnoLaboral == null || string.IsNullOrWhiteSpace(CodTurnoLaboral.ToString()))
                CodTurnoLaboral = DBNull.Value;

            if (oVinculacionReferencia == null || string.IsNullOrWhiteSpace(oVinculacionReferencia.ToString()))
                oVinculacionReferencia = DBNull.Value;

            if (oCodDependenciaRef == null || string.IsNullOrWhiteSpace(oCodDependenciaRef.ToString()))
                oCodDependenciaRef = DBNull.Value;

            if (oTieneReferencia == null || string.IsNullOrWhiteSpace(oTieneReferencia.ToString()))
                oTieneReferencia = DBNull.Value;

            if (oCentroCosto == null || string.IsNullOrWhiteSpace(oCentroCosto.ToString()))
                oCentroCosto = DBNull.Value;

            if (CodArea == null || string.IsNullOrWhiteSpace(CodArea.ToString()))
                CodArea = DBNull.Value;

            if (CodActoAdministrativo == null || string.IsNullOrWhiteSpace(CodActoAdministrativo.ToString()))
                CodActoAdministrativo = DBNull.Value;

            if (ActoAdministrativoFecha == null || string.IsNullOrWhiteSpace(ActoAdministrativoFecha.ToString()))
                ActoAdministrativoFecha = DBNull.Value;

            if (ActoAdministrativoNumero == null || string.IsNullOrWhiteSpace(ActoAdministrativoNumero.ToString()))
                ActoAdministrativoNumero = DBNull.Value;

            if (TmpFechaReaj == null || string.IsNullOrWhiteSpace(TmpFechaReaj.ToString()))
                TmpFechaReaj = DBNull.Value;

            if (oObs == null || string.IsNullOrWhiteSpace(oObs.ToString()))
                oObs = DBNull.Value;

            if (codJuzgado == null || string.IsNullOrWhiteSpace(codJuzgado.ToString()))
                codJuzgado = DBNull.Value;


            Motor.ValorParam(dcUpd, "Estado", Estado);
            Motor.ValorParam(dcUpd, "Valor", Valor);
            Motor.ValorParam(dcUpd, "Origen", Origen);
            Motor.ValorParam(dcUpd, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcUpd, "ActoAdministrativoFecha", ActoAdministrativoFecha);
            Motor.ValorParam(dcUpd, "ActoAdministrativoNumero", ActoAdministrativoNumero);
            Motor.ValorParam(dcUpd, "TmpFechaReaj", TmpFechaReaj);
            Motor.ValorParam(dcUpd, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcUpd, "CodConcepto", CodConcepto);
            Motor.ValorParam(dcUpd, "ClaseConcepto", ClaseConcepto);
            Motor.ValorParam(dcUpd, "FechaLiquidacion", FechaLiquidacion);
            Motor.ValorParam(dcUpd, "FechaOcurrencia", FechaOcurrencia);
            Motor.ValorParam(dcUpd, "TmpCodNomina", TmpCodNomina);
            Motor.ValorParam(dcUpd, "SecuenciaNovOcasional", SecuenciaNovOcasional);
            Motor.ValorParam(dcUpd, "Obs", oObs);
            Motor.ValorParam(dcUpd, "CodTurnoLaboral", CodTurnoLaboral);
            Motor.ValorParam(dcUpd, "NumVinculacionReferencia", oVinculacionReferencia);
            Motor.ValorParam(dcUpd, "CodDependenciaRef", oCodDependenciaRef);
            Motor.ValorParam(dcUpd, "Usuario", Motor.Certificado.Usuario);
            Motor.ValorParam(dcUpd, "TieneReferencia", oTieneReferencia);
            Motor.ValorParam(dcUpd, "CodJuzgado", codJuzgado);
            Motor.ValorParam(dcUpd, "ESRELIQUIDACION", EsReliq);
            Motor.ValorParam(dcUpd, "CODCENTROCOSTO", oCentroCosto);
            Motor.ValorParam(dcUpd, "CODAREA", CodArea);

            Seleccionar(NumVinculacion, CodConcepto, ClaseConcepto, SecuenciaNovOcasional, true);
            string auditoriaOriginal = Motor.Auditoria.SerializarJson(dsNovOcasionalAuditoria.Tables["NovOcasional_TCL"]);
            Motor.EjecutarNoQuery(dcUpd);
            Seleccionar(NumVinculacion, CodConcepto, ClaseConcepto, FechaLiquidacion, SecuenciaNovOcasional, true);

            string auditoria = Motor.Auditoria.SerializarJson(dsNovOcasionalAuditoria.Tables["NovOcasional_TCL"]);

            Motor.Auditoria.Pista(NumVinculacion, "CL", "NovOcasional", "U", auditoria, auditoriaOriginal);
        }

        /// <summary>
        /// Metodo que selecciona un objeto de tipo NovOcasional 
        /// </summary>
        public void Seleccionar(decimal NumVinculacion,string CodConcepto,string ClaseConcepto,DateTime FechaLiquidacion, decimal SecuenciaNovOcasional)
        {
            // The public read checks table and vinculación permissions, loads the matching row
            // into dsNovOcasional for DataSource, and then logs the read itself as action 'S' with
            // the loaded rows serialized. Every call leaves an audit entry, even when no row
            // matched.
            Motor.Seguridad.Permiso("NovOcasional","S");
            Motor.Seguridad.PermisoVinculacion(NumVinculacion);

			Motor.ValorParam(dcSel,"NumVinculacion",NumVinculacion);
			Motor.ValorParam(dcSel,"CodConcepto",CodConcepto);
			Motor.ValorParam(dcSel,"ClaseConcepto",ClaseConcepto);
			Motor.ValorParam(dcSel,"FechaLiquidacion",FechaLiquidacion);
			Motor.ValorParam(dcSel,"SecuenciaNovOcasional",SecuenciaNovOcasional);

			// dcSel also filters on FechaLiquidacion, so a caller holding an outdated liquidation
			// date gets an empty table instead of the row.
			Motor.CargarDatos(dsNovOcasional,daDatos,"NovOcasional_TCL");

            string auditoria = Motor.Auditoria.SerializarJson(dsNovOcasional.Tables["NovOcasional_TCL"]);
            Motor.Auditoria.Pista(NumVinculacion, "CL", "NovOcasional", "S", auditoria);

        }

        /// <summary>
        ///   Método que selecciona un objeto de tipo NovOcasional para auditoria
        /// </summary>
        public void Seleccionar(decimal NumVinculacion, string CodConcepto, string ClaseConcepto, DateTime FechaLiquidacion, decimal SecuenciaNovOcasional, bool esAuditoriaConsulta)
        {
            // Audit-only read used around writes. The bool argument only selects this overload and
            // is never read. The method checks the table permission unless EsHumanoEL is set,
            // never checks the vinculación, and writes no audit entry of its own.
            if (!EsHumanoEL) { Motor.Seguridad.Permiso("NovOcasional", "S"); }
            // The condition reduces to "not OracleClient, or no active transaction". Under
            // OracleClient inside a transaction the load is skipped, and dsNovOcasionalAuditoria
            // keeps its previous content.
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.OracleClient || (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient && !Motor.TransaccionActiva))
            {
                Motor.ValorParam(dcSel, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(dcSel, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcSel, "ClaseConcepto", ClaseConcepto);
                Motor.ValorParam(dcSel, "FechaLiquidacion", FechaLiquidacion);
                Motor.ValorParam(dcSel, "SecuenciaNovOcasional", SecuenciaNovOcasional);
                // Uses the same command and adapter as the public Seleccionar; only the target
                // dataset differs, so the rows already in dsNovOcasional are untouched.
                Motor.CargarDatos(dsNovOcasionalAuditoria, daDatos, "NovOcasional_TCL");
            }
        }

        /// <summary>
        ///   Método que selecciona un objeto de tipo NovOcasional sin condicion de FechaLiquidacion 
        /// </summary>
        public void Seleccionar(decimal NumVinculacion, string CodConcepto, string ClaseConcepto, decimal SecuenciaNovOcasional, bool esAuditoriaConsulta)
        {
            // Keyed read without FechaLiquidacion, used for before-images. It does no permission
            // check at all, the bool argument only selects the overload, and the
            // OracleClient-with-transaction rule is the same as in the overload above.
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.OracleClient || (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient && !Motor.TransaccionActiva))
            {
                Motor.ValorParam(dcSelBorrarAuditoria, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(dcSelBorrarAuditoria, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcSelBorrarAuditoria, "ClaseConcepto", ClaseConcepto);
                Motor.ValorParam(dcSelBorrarAuditoria, "SecuenciaNovOcasional", SecuenciaNovOcasional);
                Motor.CargarDatos(dsNovOcasionalAuditoria, daDatosBorrarAuditoria, "NovOcasional_TCL");
            }
        }

        /// <summary>
        /// Metodo que borra un objeto de tipo NovOcasional 
        /// </summary>
        public void Borrar(decimal NumVinculacion, string CodConcepto, string ClaseConcepto, decimal SecuenciaNovOcasional)
        {
            // The delete parameters are bound first and the before-image is read through a
            // different command, so those two steps do not disturb each other. The delete itself
            // must come after the read, because afterwards the row is gone.
            Motor.Seguridad.Permiso("NovOcasional","D");
            Motor.Seguridad.PermisoVinculacion(NumVinculacion);
            
            
			Motor.ValorParam(dcDel,"NumVinculacion",NumVinculacion);
			Motor.ValorParam(dcDel,"CodConcepto",CodConcepto);
			Motor.ValorParam(dcDel,"ClaseConcepto",ClaseConcepto);
			Motor.ValorParam(dcDel,"SecuenciaNovOcasional",SecuenciaNovOcasional);

        // AUDITORIA
            Seleccionar(NumVinculacion, CodConcepto, ClaseConcepto, SecuenciaNovOcasional, true);
            string auditoria = Motor.Auditoria.SerializarJson(dsNovOcasionalAuditoria.Tables["NovOcasional_TCL"]);

        // ELIMINA
			Motor.EjecutarNoQuery(dcDel);

            // A delete is logged with an empty new image and the before-image as the original.
            Motor.Auditoria.Pista(NumVinculacion, "CL", "NovOcasional", "D", "", auditoria);

        }

        /// <summary>
        /// Método para eliminar un registro a partir de los campos lógicos especificados.
        /// </summary> 
        public void BorrarDominical(decimal NumVinculacion, string CodConcepto, decimal Origen, decimal DetOrigen) {
            // Deletes the 'R'/'VN' rows selected by dcDelDomi, possibly several at once, and
            // audits them together as one before-image.
            Motor.Seguridad.Permiso("NovOcasional", "D");
            Motor.Seguridad.PermisoVinculacion(NumVinculacion);

            Motor.ValorParam(dcDelDomi, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcDelDomi, "CodConcepto", CodConcepto);
            Motor.ValorParam(dcDelDomi, "Origen", Origen);
            Motor.ValorParam(dcDelDomi, "DetOrigen", DetOrigen);

            // The same OracleClient-with-transaction rule as in the audit Seleccionar overloads,
            // written in shorter form.
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.OracleClient || !Motor.TransaccionActiva)
            {
                // A one-off select repeats the WHERE clause of dcDelDomi, because neither prepared
                // audit command can filter on Estado, ClaseConcepto, Origen and DetOrigen. The
                // four-argument CrearParam form binds each value as it creates the parameter.
                using (IDbCommand cmAuditoria = Motor.CrearCommand(cnBD))
                {
                    cmAuditoria.CommandText = "Select " + ColumnasAuditoriaBorrado +
                                              " from NovOcasional_TCL " +
                                              " WHERE  NUMVINCULACION = " + Motor.CrearParam(cmAuditoria, "NumVinculacion", NumVinculacion) +
                                              " And ESTADO = 'R' " +
                                              " And CLASECONCEPTO = 'VN' " +
                                              " And CODCONCEPTO = " + Motor.CrearParam(cmAuditoria, "CodConcepto", CodConcepto) +
                                              " And ORIGEN = " + Motor.CrearParam(cmAuditoria, "Origen", Origen) +
                                              " AND DETORIGEN = " + Motor.CrearParam(cmAuditoria, "DetOrigen", DetOrigen);
                    Motor.CargarDatos(dsNovOcasionalAuditoria, Motor.CrearDataAdapter(cmAuditoria), "NovOcasional_TCL");
                }
            }

            // Serialized before the delete runs. When the load above was skipped, the JSON holds
            // whatever the audit dataset kept from an earlier call.
            string auditoria = Motor.Auditoria.SerializarJson(dsNovOcasionalAuditoria.Tables["NovOcasional_TCL"]);

            Motor.EjecutarNoQuery(dcDelDomi);
            Motor.Auditoria.Pista(NumVinculacion, "CL", "NovOcasional", "D", "", auditoria);
        }

        /// <summary>
        /// Metodo base encargado de ejecutar la actualizacion del campo Acto Administrativo.
        /// </summary>
        /// <param name="NumVinculacion">Vinculacion de la novedad.</param>
        /// <param name="CodConcepto">Codigo del concepto de la novedad.</param>
        /// <param name="CodActoAdministrativo">Acto administrativo a guardar.</param>
        /// <param name="ActoAdministrativoFecha">Fecha actoAdministrativo a guardar.</param>
        /// <param name="ActoAdministrativoNumero">Numero actoAdministrativo a guardar.</param>
        public void ActualizarActoAdministrativo(decimal NumVinculacion, string CodConcepto, decimal Origen, decimal DetOrigen, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero)
        {
            // The audit text is built from each value's string form before the permission checks
            // run; a null object contributes an empty string. The Pista overload used here carries
            // no vinculación and no row images, only this text.
            string auditoria = "NumVinculacion = " + NumVinculacion + " CodConcepto = " + CodConcepto + " Origen = " + Origen + " DetOrigen = " + DetOrigen +
                " CodActoAdministrativo = " + CodActoAdministrativo + " ActoAdministrativoFecha = " + ActoAdministrativoFecha + " ActoAdministrativoNumero = " + ActoAdministrativoNumero;

            Motor.Seguridad.Permiso("NovOcasional", "U");
            Motor.Seguridad.PermisoVinculacion(NumVinculacion);

            Motor.ValorParam(dcUpdAA, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcUpdAA, "CodConcepto", CodConcepto);
            Motor.ValorParam(dcUpdAA, "Origen", Origen);
            Motor.ValorParam(dcUpdAA, "DetOrigen", DetOrigen);
            Motor.ValorParam(dcUpdAA, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcUpdAA, "ActoAdministrativoFecha", ActoAdministrativoFecha);
            Motor.ValorParam(dcUpdAA, "ActoAdministrativoNumero", ActoAdministrativoNumero);

            // The filter lacks ClaseConcepto and sequence, so one call may change several rows,
            // and the audit text describes the filter rather than the rows it touched.
            Motor.EjecutarNoQuery(dcUpdAA);
            Motor.Auditoria.Pista("CL", "NovOcasional", "U", auditoria);
        }

        /// <summary>
        ///   Metodo base encargado de actualizar el campo observaciones.
        /// </summary>
        /// <param name="NumVinculacion">Vinculaciones de la novedad, separadas por coma.</param>
        /// <param name="nuevaObservacion">nuevaObservacion a guardar</param>
        /// <param name="Origen">Origen a guardar</param>
        /// <param name="DetOrigen">DetOrigen a guardar</param>
        /// <param name="FechaLiquidacion">Fecha de Liquidacion</param>
        /// <param name="FechaOcurrencia">Fecha de Ocurrencia</param>
        public void ActualizarCampoObservaciones(string NumVinculacion, string Observaciones, string nuevaObservacion, decimal Origen, decimal DetOrigen, DateTime FechaLiquidacion, DateTime FechaOcurrencia)
        {

            // Only the table-level permission is checked. The vinculación numbers arrive as one
            // comma-separated string, and none of them goes through PermisoVinculacion.
            Motor.Seguridad.Permiso("NovOcasional", "U");

            string auditoria = "NumVinculacion = " + NumVinculacion + " Origen = " + Origen + " DetOrigen = " + DetOrigen + " Obs = " +
                Observaciones + " FechaLiquidacion = " + FechaLiquidacion + " FechaOcurrencia = " + FechaOcurrencia;

            Motor.ValorParam(dcUpdObs, "Origen", Origen);
            Motor.ValorParam(dcUpdObs, "DetOrigen", DetOrigen);
            Motor.ValorParam(dcUpdObs, "Obs", Observaciones);
            Motor.ValorParam(dcUpdObs, "NuevaObs", nuevaObservacion);
            Motor.ValorParam(dcUpdObs, "FechaLiquidacion", FechaLiquidacion);
            Motor.ValorParam(dcUpdObs, "FechaOcurrencia", FechaOcurrencia);

            // Each comma-separated piece is trimmed and parsed with the invariant culture; pieces
            // that fail are dropped, and the rest are written back in invariant form, so the IN
            // list holds only numeric literals. Example: ' 101, 102 ,abc' yields '101,102'. When
            // nothing parses the list is empty and the clause becomes 'in ()'. A null string is
            // treated as empty.
            List<string> vinculaciones = new List<string>();
            foreach (string valor in (NumVinculacion ?? "").Split(','))
            {
                decimal numero;
                if (decimal.TryParse(valor.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out numero))
                    vinculaciones.Add(numero.ToString(CultureInfo.InvariantCulture));
            }

            // The shared command's text is extended for this call only and restored in the finally
            // block, so the next call starts from the constructor's text even if execution throws.
            string textoBase = dcUpdObs.CommandText;
            dcUpdObs.CommandText = textoBase + " and NumVinculacion in (" + string.Join(",", vinculaciones) + ")";

            try
            {
                Motor.EjecutarNoQuery(dcUpdObs);
            }
            finally
            {
                dcUpdObs.CommandText = textoBase;
            }
            // Reached only after the update succeeds. An exception from EjecutarNoQuery passes
            // this line by, after the text has been restored.
            Motor.Auditoria.Pista("CL", "NovOcasional", "U", auditoria);

        }

        /// <summary>
        /// Returns the rows from the last five-argument Seleccionar. The audit reads around writes
        /// go to a different dataset, so they do not change what this returns.
        /// </summary>
        public System.Data.DataTable DataSource
        {
            get
            {
                return dsNovOcasional.Tables["NovOcasional_TCL"];
            }
        }

        /// <summary>
        /// Carga el filtro de NumVinculacion NovOcasional_TCL y Vinculacion Humano
        /// </summary>
        public IDbCommand CargarFiltro(object NumVinculacion,object CodConcepto,object FechaLiquidacion,object FechaOcurrencia, object Estado)
        {
            IDbCommand cmFiltro;
            using (cmFiltro = Motor.CrearCommand(cnBD))
            {
                if (NumVinculacion.ToString()!="")
                    cmFiltro.CommandText = cmFiltro.CommandText +  " AND NUMVINCULACION =" + Motor.CrearParam(cmFiltro, "NUMVINCULACION", NumVinculacion.ToString());

                if (CodConcepto.ToString()!="")
                    cmFiltro.CommandText = cmFiltro.CommandText +  " AND CODCONCEPTO =" + Motor.CrearParam(cmFiltro, "CODCONCEPTO", CodConcepto.ToString());

                if (FechaLiquidacion.ToString()!="")
                    cmFiltro.CommandText = cmFiltro.CommandText +  " AND FECHALIQUIDACION=" + Motor.Sql.Fecha(EVROLIN.HG.Comun.Fecha.ParseFecha(FechaLiquidacion.ToString()).ToShortDateString());

                if (FechaOcurrencia.ToString()!="")
                    cmFiltro.CommandText = cmFiltro.CommandText +  " AND FECHAOCURRENCIA=" + Motor.Sql.Fecha(EVROLIN.HG.Comun.Fecha.ParseFecha(FechaOcurrencia.ToString()).ToShortDateString());

                if (Estado.ToString()!="(todo)")
                    cmFiltro.CommandText = cmFiltro.CommandText +  " AND ESTADO =" + Motor.CrearParam(cmFiltro, "ESTADO", Estado.ToString());
            }
            return cmFiltro;
        }

        /// <summary>
        /// Carga el filtro de NumVinculacion NovOcasional_TCL y Vinculacion Humano
        /// </summary>
        public IDbCommand CargarFiltroII(object NumVinculacion, object CodConcepto,object FechaLiquidacion,object FechaOcurrencia, object Estado)
        {
            IDbCommand cmFiltro;
            using (cmFiltro = Motor.CrearCommand(cnBD))
            {
                // Same conditions as CargarFiltro, with lowercase keywords. The dates, however,
                // are passed to Motor.Sql.Fecha as the caller's text without being parsed first,
                // so their format must be one that Motor.Sql.Fecha accepts.
                if (NumVinculacion.ToString() != "")
                    cmFiltro.CommandText = cmFiltro.CommandText + " and NumVinculacion =" + Motor.CrearParam(cmFiltro, "NumVinculacion", NumVinculacion.ToString());

                if (CodConcepto.ToString() != "")
                    cmFiltro.CommandText = cmFiltro.CommandText + " and CodConcepto =" + Motor.CrearParam(cmFiltro, "CodConcepto", CodConcepto.ToString());

                if (FechaLiquidacion.ToString() != "")
                    cmFiltro.CommandText = cmFiltro.CommandText + " and FechaLiquidacion=" + Motor.Sql.Fecha(FechaLiquidacion.ToString());

                if (FechaOcurrencia.ToString() != "")
                    cmFiltro.CommandText = cmFiltro.CommandText + " and FechaOcurrencia=" + Motor.Sql.Fecha(FechaOcurrencia.ToString());

                if (Estado.ToString() != "(todo)")
                    cmFiltro.CommandText = cmFiltro.CommandText + " and Estado =" + Motor.CrearParam(cmFiltro, "Estado", Estado.ToString());
            }
            return cmFiltro;
        }

        /// <summary>
        /// Returns the 'Filtro' table of dsFiltro, which only CargarFiltroOrigen creates. Called
        /// before that method, it dereferences null.
        /// </summary>
        public System.Data.DataTable DataSourceFiltro
        {
            get
            {
                return dsFiltro.Tables["Filtro"];
            }
        }
        
        public void CargarFiltroOrigen(object NumVinculacion,object Origen,object DetOrigen)
        {
            dcSelFiltro = Motor.CrearCommand(cnBD);
            dsFiltro = new NovOcasionalFltDs();
			daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
            Motor.Seguridad.Permiso("NovOcasional","S");

            // Lists novelties joined to Vinculacion_VIPP on NumVinculacion, with the concept name
            // taken from Concepto_TCL by a correlated subquery. Each optional filter on
            // vinculación, Origen or DetOrigen is added only when that argument's string form is
            // not empty. The values are embedded as numeric literals through Motor.Sql.Numero
            // rather than bound as parameters.
            dcSelFiltro.CommandText = @"Select  NO.NumVinculacion NumVinculacion, NO.CodConcepto CodConcepto, NO.ClaseConcepto, FechaLiquidacion, FechaOcurrencia, SecuenciaNovOcasional,  Vinculacion, (Select Distinct Concepto From Concepto_TCL C Where C.CodConcepto = NO.CodConcepto) Concepto, Valor  From Vinculacion_VIPP V, NovOcasional_TCL NO Where NO.NumVinculacion = V.NumVinculacion" ;
            if (NumVinculacion.ToString()!="") 
                dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND NO.NumVinculacion =" + Motor.Sql.Numero(NumVinculacion.ToString()); 

            if (Origen.ToString()!="") 
                dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND NO.Origen =" + Motor.Sql.Numero(Origen.ToString()); 

            if (DetOrigen.ToString()!="") 
                dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND NO.DetOrigen =" + Motor.Sql.Numero(DetOrigen.ToString());

            dcSelFiltro = Motor.CrearCommand(cnBD);
			Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true );
			dcSelFiltro.Dispose();
			dsFiltro.Dispose();
        }

        /// <summary>
        ///   Metodo que carga Vinculacion Humano 
        /// </summary>
        public string CargaVinculacion(decimal NumVinculacion)
        {
            IDbCommand cmFiltro;
            string strVinculacion = "";

            using (cmFiltro = Motor.CrearCommand(cnBD))
            {
                // Returns the Vinculacion text for a number, or the empty-string default given to
                // LeerEscalar when no row comes back. The number is embedded with decimal.ToString
                // rather than bound as a parameter.
                cmFiltro.CommandText = "Select Vinculacion From Vinculacion_VIPP " +
                                       " Where NumVinculacion =" + NumVinculacion;
                strVinculacion = Motor.LeerEscalar(cmFiltro, "").ToString();
                return strVinculacion;
            }

         }


        /// <summary>
        /// Valida que el Concepto exista en Concepto y se encuentre Activo y pueda ser NovOcasional
        /// </summary>
        public string ValidaConceptoNovOcasional(string CodConcepto)
        {
            IDbCommand cmFiltro;
            using (cmFiltro = Motor.CrearCommand(cnBD))
            {
                // The concept name is returned only when the concept exists, Activo is 'S' and
                // EsNovedad is 'S'. Otherwise the result is LeerEscalar's empty-string default.
                // The cast to string requires Concepto to come back as text.
                cmFiltro.CommandText = "Select Concepto From Concepto_TCL" +
                                       " Where CodConcepto =" + Motor.CrearParam(cmFiltro, "CodConcepto", CodConcepto)+
                    " and Activo = 'S' " +
                    " and EsNovedad='S'";


                string strCodConcepto = (string)Motor.LeerEscalar(cmFiltro, "");
                return strCodConcepto;

            }
        }


        /// <summary>
        ///   Metodo que verifica que el registro que se va a insertar realmente no exista. 
        /// </summary>
        public bool ExisteNovOcasional(decimal NumVinculacion, string CodConcepto, string ClaseConcepto, DateTime FechaOcurrencia, DateTime FechaLiquidacion, string CodCentroCosto = "", string CodArea = "")
        {
            // Looks for any row with the same concept, vinculación, class and both dates. Cost
            // centre and area join the filter only when they are non-blank, so leaving them empty
            // widens the match to all cost centres and areas. All values are embedded as literals
            // through the Motor.Sql helpers, and the vinculación through decimal.ToString.
            using (IDbCommand cmFiltro = Motor.CrearCommand(cnBD))
            {
                string strCodConcepto = "";
                cmFiltro.CommandText = "Select '1' From NovOcasional_TCL" +
                                       " Where CodConcepto =" + Motor.Sql.Cadena(CodConcepto) +
                                       " and NumVinculacion =" + NumVinculacion.ToString() +
                                       " and ClaseConcepto =" + Motor.Sql.Cadena(ClaseConcepto) +
                                       " and FechaLiquidacion=" + Motor.Sql.Fecha(FechaLiquidacion) +
                                       " and FechaOcurrencia=" + Motor.Sql.Fecha(FechaOcurrencia);

                if (!string.IsNullOrWhiteSpace(CodCentroCosto))
                {
                    cmFiltro.CommandText = cmFiltro.CommandText + " and CodCentroCosto =" + Motor.Sql.Cadena(CodCentroCosto);
                }

                if (!string.IsNullOrWhiteSpace(CodArea))
                {
                    cmFiltro.CommandText = cmFiltro.CommandText + " and CodArea =" + Motor.Sql.Cadena(CodArea);
                }

                // A match selects '1' and the default is '', so any non-empty result means at
                // least one row exists.
                strCodConcepto = (string)Motor.LeerEscalar(cmFiltro, "");
                if (strCodConcepto == "")
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        ///   Metodo que verifica que el registro que se va a Modificar realmente no exista. 
        /// </summary>
        public bool ExisteNovOcasional(decimal NumVinculacion, string CodConcepto, string ClaseConcepto, DateTime FechaOcurrencia, DateTime FechaLiquidacion, decimal SecuenciaNovOcasional)
        {
            // Same duplicate test without cost centre or area, but it excludes the row with the
            // given SecuenciaNovOcasional so a row being modified is not counted against itself.
            // Example: if rows with sequences 1 and 2 share the key, checking sequence 2 finds
            // sequence 1 and returns true; with only sequence 2 stored, it returns false.
            string strCodConcepto = "";
            using (IDbCommand cmFiltro = Motor.CrearCommand(cnBD))
            {
                cmFiltro.CommandText = "Select '1' From NovOcasional_TCL" +
                                       " Where CodConcepto =" + Motor.Sql.Cadena(CodConcepto) +
                                       " and NumVinculacion =" + NumVinculacion.ToString() +
                                       " and ClaseConcepto =" + Motor.Sql.Cadena(ClaseConcepto) +
                                       " and SecuenciaNovOcasional<>" + Motor.Sql.Numero(SecuenciaNovOcasional) +
                                       " and FechaLiquidacion=" + Motor.Sql.Fecha(FechaLiquidacion) +
                                       " and FechaOcurrencia=" + Motor.Sql.Fecha(FechaOcurrencia);
                strCodConcepto = (string)Motor.LeerEscalar(cmFiltro, "");
                if (strCodConcepto == "")
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        ///   Método que verifica que un registro exista, retorna true si existe o false si no 
        /// </summary>
        public bool ExisteNovOcasional(decimal numVinculacion, string codConcepto, DateTime fechaLiquidacion)
        {
            // Checks only vinculación, concept and liquidation date, all three bound as
            // parameters. Class, state and sequence are ignored.
            using (IDbCommand cmFiltro = Motor.CrearCommand(cnBD))
            {
                // Construye la sentencia SELECT que retorna 1 si existe alguna fila que cumpla con las clausulas del WHERE
                cmFiltro.CommandText = "SELECT 1 FROM NovOcasional_TCL WHERE " +
                    "numvinculacion = " + Motor.CrearParam(cmFiltro, "numvinculacion", numVinculacion) +
                    " AND codconcepto = " + Motor.CrearParam(cmFiltro, "codconcepto", codConcepto) +
                    " AND fechaliquidacion = " + Motor.CrearParam(cmFiltro, "fechaliquidacion", fechaLiquidacion);

                // Obtiene el valor escalar del comando, devuelve 0 si no existe
                return Convert.ToBoolean(Convert.ToInt32(Motor.LeerEscalar(cmFiltro, 0)));
            }
        }

        /// <summary>
        /// Metodo que borra novedades que vengan del modulo de Liquidación para cualquier proceso que lo necesite
        /// </summary>
        public void BorrarNovedadesOrigen(decimal NumVinculacion, string CodConcepto, decimal Origen, decimal DetOrigen)
        {
            // Deletes every row of the vinculación with the given Origen and DetOrigen. It does no
            // permission check and writes no audit entry, unlike Borrar.
            IDbCommand cmFiltro;
            using (cmFiltro = Motor.CrearCommand(cnBD))
            {
                cmFiltro.CommandText = "Delete from NovOcasional_TCL" +
                                       " Where NumVinculacion =" + Motor.CrearParam(cmFiltro, "NumVinculacion") +
                                       " and Origen =" + Motor.CrearParam(cmFiltro, "Origen") + 
                                       " and DetOrigen =" + Motor.CrearParam(cmFiltro, "DetOrigen");

                // An empty CodConcepto leaves all concepts in scope. The concept parameter exists
                // only in this branch, so its value is bound here; the other three values are
                // bound once the text is complete.
                if (CodConcepto != "")
                {
                    cmFiltro.CommandText = cmFiltro.CommandText + " and CodConcepto =" + Motor.CrearParam(cmFiltro, "CodConcepto");
                    Motor.ValorParam(cmFiltro, "CodConcepto", CodConcepto);
                }

                Motor.ValorParam(cmFiltro, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(cmFiltro, "Origen", Origen);
                Motor.ValorParam(cmFiltro, "DetOrigen", DetOrigen);

                Motor.EjecutarNoQuery(cmFiltro);
            }
        }

        /// <summary>
        ///   Método que borra las novedades generadas por MOT
        /// </summary>
        public void BorrarNovedadesOrigen(decimal NumVinculacion, decimal Origen)
        {
            // Removes only rows in state 'R' for the vinculación and Origen, across every concept
            // and DetOrigen, with no permission check and no audit entry.
            IDbCommand cmFiltro = Motor.CrearCommand(cnBD);
            cmFiltro.CommandText = "Delete from NovOcasional_TCL" +
                                   " Where Estado='R' and NumVinculacion =" + Motor.CrearParam(cmFiltro, "NumVinculacion") +
                                   " and Origen =" + Motor.CrearParam(cmFiltro, "Origen");

            Motor.ValorParam(cmFiltro, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(cmFiltro, "Origen", Origen);

            Motor.EjecutarNoQuery(cmFiltro);
            cmFiltro.Dispose();
        }

        /// <summary>
        /// Metodo que Activa las novedades previamente importadas en el proceso Nov. Fijos Assist
        /// </summary>
        public void ActivarNovedadesImportadas()
        {
            // Moves every row in state 'N' with the ImportarFormato origin to state 'R', across
            // all vinculaciones. The origin code is written into the SQL as the enum's integer
            // value.
            Motor.Seguridad.Permiso("NovOcasional", "U");

            IDbCommand cmFiltro;
            cmFiltro = Motor.CrearCommand(cnBD);

            cmFiltro.CommandText = "Update NovOcasional_TCL set Estado='R' Where Estado = 'N' and Origen =" + ((int)EnumOrigenModConcepto.ImportarFormato).ToString();

            // The audit entry records the statement text. It is written before the update runs, so
            // it is logged even if the update then fails.
            Motor.Auditoria.Pista("CL", "NovOcasional", "U", "Compensacion y Laboral / Novedades / Importar / Activar Novedades Importadas: " + cmFiltro.CommandText);
            Motor.EjecutarNoQuery(cmFiltro);
            cmFiltro.Dispose();

        }

        /// <summary>
        /// Metodo que Borra las novedades previamente importadas en el proceso Nov. Fijos Assist
        /// </summary>
        public void BorrarNovedadesImportadas()
        {
            // Deletes every imported row still in state 'N', across all vinculaciones; rows
            // already moved to 'R' by ActivarNovedadesImportadas stay. As in that method, the
            // audit entry with the SQL text is written before the statement runs.
            Motor.Seguridad.Permiso("NovOcasional", "D");

            IDbCommand cmFiltro;
            cmFiltro = Motor.CrearCommand(cnBD);

            cmFiltro.CommandText = "Delete from NovOcasional_TCL " +
                                    " Where Estado = 'N' and Origen =" + ((int)EnumOrigenModConcepto.ImportarFormato).ToString();

            Motor.Auditoria.Pista("CL", "NovOcasional", "D", "Compensacion y Laboral / Novedades / Importar / Eliminar Novedades Importadas: " + cmFiltro.CommandText);
            Motor.EjecutarNoQuery(cmFiltro);
            cmFiltro.Dispose();
        }

        public decimal GetHorasExtras(decimal NumVinculacion, string CodConcepto, string sAno, string sMes)
        {
            IDbCommand cmHr;
            decimal dTotalHoras = 0;
            // Year and month arrive as strings. int.Parse throws on non-numeric text, and
            // DaysInMonth throws for a month outside 1 to 12. The range runs from day 1 to the
            // month's last day, so for February of a leap year it ends on day 29.
            int MesIni = (int.Parse(sMes));
            int AnoIni = (int.Parse(sAno));
            int diaIni = 1;
            int diasfinmes = DateTime.DaysInMonth(AnoIni,
                MesIni);

            DateTime FechIni = new DateTime(AnoIni, MesIni, diaIni);
            DateTime FechaFin = new DateTime(AnoIni, MesIni, diasfinmes);
            using (cmHr = Motor.CrearCommand(cnBD))
            {
                // Sums Valor for the concept and vinculación over rows whose fechaocurrencia falls
                // in that month, whatever their Estado. The sum is turned into text and parsed
                // with decimal.Parse, with 0 as LeerEscalar's default.
                cmHr.CommandText = "select sum(Valor) from " +
                                    " NovOcasional_TCL " +
                                    " where CodConcepto =   " + Motor.CrearParam(cmHr, "CodConcepto", CodConcepto ?? "") +
                                    " and NumVinculacion =  " + NumVinculacion.ToString() +
                                    " and fechaocurrencia between " + Motor.Sql.Fecha(FechIni)
                                  + " AND " + Motor.Sql.Fecha(FechaFin);

                 dTotalHoras = decimal.Parse (Motor.LeerEscalar(cmHr, 0).ToString());
                return dTotalHoras;
            }
        }

        public decimal ObtenerValorConcepto(decimal dNumVinculacion, string sCodConcepto, decimal Origen, DateTime dtFechaInicio, DateTime dtFechaFin)
        {
            IDbCommand cmFiltro = Motor.CrearCommand(cnBD);
            // Totals Valor of rows in state 'R' for one vinculación, Origen and concept where
            // either FechaOcurrencia or FechaLiquidacion falls in the range. FECHAINICIO and
            // FECHAFIN are created once and referenced again by name through Motor.NombreParam, so
            // both BETWEEN tests use the same bound values. The parentheses keep the OR inside,
            // apart from the other conditions. Example: a row whose occurrence date is outside the
            // range but whose liquidation date is inside it is still counted.
            cmFiltro.CommandText = @"
                SELECT SUM(VALOR)
                FROM NOVOCASIONAL_TCL NO
                WHERE   NO.ESTADO = 'R' AND
                        NO.NUMVINCULACION = " + Motor.CrearParam(cmFiltro, "NUMVINCULACION", dNumVinculacion) + @" AND
                        NO.ORIGEN = " + Motor.CrearParam(cmFiltro, "ORIGEN", Origen) + @" AND
                        CODCONCEPTO = " + Motor.CrearParam(cmFiltro, "CODCONCEPTO", sCodConcepto) + @" AND
                        (FECHAOCURRENCIA BETWEEN " + Motor.CrearParam(cmFiltro, "FECHAINICIO", dtFechaInicio) + " AND " + Motor.CrearParam(cmFiltro, "FECHAFIN", dtFechaFin) + @" OR
                        FECHALIQUIDACION BETWEEN " + Motor.NombreParam("FECHAINICIO") + " AND " + Motor.NombreParam("FECHAFIN") + ")";

            return Convert.ToDecimal(Motor.LeerEscalar(cmFiltro, 0).ToString());
        }

        public void CargarVinvulacionesConNovedad(string CodConcepto, string sAno, string sMes)
        {
            int MesIni = (int.Parse(sMes));
            int AnoIni = (int.Parse(sAno));
            int diaIni = 1;
            int diasfinmes = DateTime.DaysInMonth(AnoIni,
                MesIni);

            DateTime FechIni = new DateTime(AnoIni, MesIni, diaIni);
            DateTime FechaFin = new DateTime(AnoIni, MesIni, diasfinmes);
            // Collects the distinct vinculaciones that have a row of the concept in the given
            // month, using the same month range as GetHorasExtras. The concept is embedded as a
            // literal through Motor.Sql.Cadena.
            string strSql = "select distinct NumVinculacion  from " +
                                " NovOcasional_TCL " +
                                " where CodConcepto =   " + Motor.Sql.Cadena(CodConcepto) +
                               
                                " and fechaocurrencia between " + Motor.Sql.Fecha(FechIni)
                              + " AND " + Motor.Sql.Fecha(FechaFin);
            dcSelFiltro = Motor.CrearCommand(cnBD);
            dsHorasExtras = new NovOcasionalHorasExtrasDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
            dcSelFiltro.CommandText = strSql;
            // The table name 'Filtro' is the one DataSourceHorasE reads back.
            Motor.CargarDatos(dsHorasExtras, daFiltro, "Filtro", true);
            dcSelFiltro.Dispose();
            dsHorasExtras.Dispose();
	    }

        public System.Data.DataTable DataSourceHorasE
        {
            get
            {
                return dsHorasExtras.Tables["Filtro"];
            }
        }

        /// <summary>
        /// Verifica si una novedad ocasional es historica
        /// </summary>
        /// <param name="NumVinculacion">Número de la vinculación.</param>
        /// <param name="Origen">indentificación del proceso que importó la novedad.</param>
        /// <param name="DetOrigen">Identificación del la novedad.</param>
        public bool EsNovOcasionalHistorica(decimal NumVinculacion, decimal Origen, decimal DetOrigen)
        {
            IDbCommand com;
            object obj;
            using (com = Motor.CrearCommand(cnBD))
            {
                // True when at least one row for the vinculación, Origen and DetOrigen is in state
                // 'H'. DBNull is LeerEscalar's default here, so any other result, such as the 'X'
                // of a match, means a row was found.
                string strSql = "SELECT 'X' FROM NovOcasional_TCL WHERE NumVinculacion = " + Motor.CrearParam(com, "NumVinculacion", NumVinculacion) +
                                " AND Origen = " + Motor.CrearParam(com, "Origen", Origen) + " AND DetOrigen = " + Motor.CrearParam(com, "DetOrigen", DetOrigen) +
                                " AND Estado = 'H'";
                com.CommandText = strSql;

                obj = Motor.LeerEscalar(com, DBNull.Value);

            }
            if (obj != DBNull.Value)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Este método obtiene el estado del la novedad
        /// </summary>
        /// <param name="NumVinculacion">Número de la vinculación.</param>
        /// <param name="CodConcepto">Codigo del concepto.</param>
        /// <param name="SecuenciaNovOcasional">Identificación de la novedad.</param>
        public string Estado(decimal NumVinculacion, string CodConcepto, decimal SecuenciaNovOcasional)
        {
            IDbCommand cm;
            using (cm = Motor.CrearCommand(cnBD))
            {
                // Returns the Estado of the row with this vinculación, concept and sequence, or
                // LeerEscalar's empty-string default when none matches. ClaseConcepto is not part
                // of the filter.
                string strSql = "SELECT Estado FROM NovOcasional_TCL WHERE NumVinculacion = " + Motor.CrearParam(cm, "NumVinculacion", NumVinculacion) +
                                " AND CodConcepto = " + Motor.CrearParam(cm, "CodConcepto", CodConcepto) +
                                " AND SecuenciaNovOcasional = " + Motor.CrearParam(cm, "SecuenciaNovOcasional", SecuenciaNovOcasional);
                cm.CommandText = strSql;

                return Motor.LeerEscalar(cm, "").ToString();
            }
        }

        /// <summary>
        /// Obtiene la fecha de liquidación de la novedad
        /// </summary>
        /// <param name="NumVinculacion">Número de la vinculación.</param>
        /// <param name="CodConcepto">Codigo del concepto.</param>
        /// <param name="SecuenciaNovOcasional">Identificación de la novedad.</param>
        public DateTime ObtenerFechaLiquidacion(decimal NumVinculacion, string CodConcepto, decimal SecuenciaNovOcasional)
        {
            IDbCommand cm;
            using (cm = Motor.CrearCommand(cnBD))
            {
                string strSql = "SELECT FechaLiquidacion FROM NovOcasional_TCL WHERE NumVinculacion = " + Motor.CrearParam(cm, "NumVinculacion", NumVinculacion) +
                                " AND CodConcepto = " + Motor.CrearParam(cm, "CodConcepto", CodConcepto) +
                                " AND SecuenciaNovOcasional = " + Motor.CrearParam(cm, "SecuenciaNovOcasional", SecuenciaNovOcasional);
                cm.CommandText = strSql;

                // The result is unboxed as DateTime, so the stored value must come back as a
                // DateTime. When nothing is found, the fallback DateTime built in the call is
                // returned, and callers can compare against it.
                return (DateTime)Motor.LeerEscalar(cm, new DateTime(1900, 1, 1));
            }
        }

        /// <summary>
        /// Obtiene el turno de la vinculacion
        /// </summary>
        /// <param name="NumVinculacion">Número de la vinculación.</param>
        public decimal ObtenerCodTurno(decimal numVinculacion)
        {
            // Returns the turno code of the vinculación's detail row with TipoReg 2, or -1, the
            // default given to LeerEscalar, when there is none. The value goes through text and
            // decimal.Parse.
            IDbCommand cm;
            using (cm = Motor.CrearCommand(cnBD))
            {
                string strSql = "SELECT codturno FROM VinculacionDet_TPP WHERE numvinculacion = " + Motor.CrearParam(cm, "NumVinculacion", numVinculacion) +
                                " AND tiporeg = 2";
                cm.CommandText = strSql;

                return decimal.Parse(Motor.LeerEscalar(cm, decimal.MinusOne).ToString());
            }
        }

        /// <summary>
        /// Obtiene el tunrno de la vinculacion en una fecha determinada
        /// </summary>
        /// <param name="NumVinculacion">Número de la vinculación.</param>
        /// <param name="Fecha">Fecha a consultar.</param>
        public decimal ObtenerCodTurnoPorFecha(decimal numVinculacion, DateTime Fecha)
        {
            IDbCommand cm;
            using (cm = Motor.CrearCommand(cnBD))
            {
                // Finds the detail row in effect on the given date: FechaIni set and not after the
                // date, FechaFin empty or not before it, and TipoReg other than 4. The Fecha
                // parameter is created once and reused by name. Example: a row starting on day 1
                // with no FechaFin covers day 15; a row running from day 1 to day 10 does not.
                // Returns -1 when nothing matches.
                string strSql = @"
                    SELECT codturno
                    FROM VinculacionDet_TPP
                    WHERE Numvinculacion = " + Motor.CrearParam(cm, "NumVinculacion", numVinculacion) + @" AND
                          FechaIni IS NOT NULL AND 
                          " + Motor.CrearParam(cm, "Fecha", Fecha) + @" >= FechaIni AND 
                          (FechaFin IS NULL OR " + Motor.NombreParam("Fecha") + @" <= FechaFin) AND 
                          TipoReg <> 4";
                cm.CommandText = strSql;

                return decimal.Parse(Motor.LeerEscalar(cm, decimal.MinusOne).ToString());
            }
        }

        /// <summary>
        /// Obtiene la dependencia de la vinculacion
        /// </summary>
        /// <param name="NumVinculacion">Número de la vinculación.</param>
        public string ObtenerCodDependencia(decimal numVinculacion)
        {
            IDbCommand cm;
            using (cm = Motor.CrearCommand(cnBD))
            {
                // Returns the dependency code of the TipoReg 2 detail row, or an empty string when
                // there is none.
                string strSql = "SELECT coddependencia FROM VinculacionDet_TPP WHERE numvinculacion = " + Motor.CrearParam(cm, "NumVinculacion", numVinculacion) + " AND tiporeg = 2";
                cm.CommandText = strSql;

                return Motor.LeerEscalar(cm, string.Empty).ToString();
            }
        }

        /// <summary>
        /// Obtiene la dependencia de la vinculacion en una novedad dada
        /// </summary>
        /// <param name="NumVinculacion">Número de la vinculación.</param>
        public string ObtenerCodDependencia(decimal numVinculacion, decimal dVinculacionDet)
        {
            IDbCommand cm;
            using (cm = Motor.CrearCommand(cnBD))
            {
                // Same lookup, narrowed to one VinculacionDet.
                string strSql = "SELECT coddependencia FROM VinculacionDet_TPP WHERE numvinculacion = " + Motor.CrearParam(cm, "NumVinculacion", numVinculacion) +
                    " AND vinculaciondet = " + Motor.CrearParam(cm, "VinculacionDet", dVinculacionDet) + " AND tiporeg = 2";
                cm.CommandText = strSql;

                return Motor.LeerEscalar(cm, string.Empty).ToString();
            }
        }

        /// <summary>
        /// Obtiene el nombre de la dependencia 
        /// </summary>
        /// <param name="CodDependencia">Código de la dependencia.</param>
        public string ObtenerDependencia(decimal codDependencia)
        {
            IDbCommand cm;
            using (cm = Motor.CrearCommand(cnBD))
            {
                // Returns the dependency name from Dependencia_TEO, or an empty string for an
                // unknown code.
                string strSql = "SELECT dependencia FROM Dependencia_TEO WHERE coddependencia = " + Motor.CrearParam(cm, "CodDependencia", codDependencia);
                cm.CommandText = strSql;

                return Motor.LeerEscalar(cm, string.Empty).ToString();
            }
        }

        /// <summary>
        /// Obtiene el turno de la vinculacion actual
        /// </summary>
        /// <param name="NumVinculacion">Número de la vinculación.</param>
        public string ObtenerTurnoVinculacion(decimal dNumVinculacion)
        {
            IDbCommand cm;
            using (cm = Motor.CrearCommand(cnBD))
            {
                // Joins the TipoReg 2 detail row to Turno_TPP to get the turno name. The default
                // is the decimal -1, so a missing row returns the string '-1' rather than an empty
                // one.
                string strSql = "SELECT T.turno FROM VinculacionDet_TPP VD Inner Join Turno_TPP T On T.CodTurno = VD.CodTurno WHERE VD.numvinculacion = " + Motor.CrearParam(cm, "NumVinculacion", dNumVinculacion) + " AND VD.tiporeg = 2";
                cm.CommandText = strSql;

                return Motor.LeerEscalar(cm, decimal.MinusOne).ToString();
            }
        }

        /// <summary>
        /// Obtiene la dependencia de la vinculacion actual
        /// </summary>
        /// <param name="NumVinculacion">Número de la vinculación.</param>
        public string ObtenerDependenciaVinculacion(decimal dNumVinculacion)
        {
            IDbCommand cm;
            using (cm = Motor.CrearCommand(cnBD))
            {
                // Returns the code, not the name; the join to Dependencia_TEO only drops detail
                // rows whose code has no matching dependency. A missing row yields '-1' as text.
                string strSql = "SELECT D.CodDependencia FROM VinculacionDet_TPP VD Inner Join Dependencia_TEO D On D.CodDependencia = VD.CodDependencia WHERE VD.numvinculacion = " + Motor.CrearParam(cm, "NumVinculacion", dNumVinculacion) + " AND VD.tiporeg = 2";
                cm.CommandText = strSql;

                return Motor.LeerEscalar(cm, decimal.MinusOne).ToString();
            }
        }

        /// <summary>
        /// Obtiene la vinculacionDet de la vinculacion actual
        /// </summary>
        public decimal ObtenerVinculacionDetActual(decimal dNumVinculacion)
        {
            IDbCommand cm;
            using (cm = Motor.CrearCommand(cnBD))
            {
                // Returns VinculacionDet of the TipoReg 2 row, or -1 when there is none.
                string strSql = "SELECT VD.VinculacionDet FROM VinculacionDet_TPP VD WHERE VD.numvinculacion = " + Motor.CrearParam(cm, "NumVinculacion", dNumVinculacion) + " AND VD.tiporeg = 2";
                cm.CommandText = strSql;

                return decimal.Parse(Motor.LeerEscalar(cm, decimal.MinusOne).ToString());
            }
        }

        public bool PuedeRelizarTurno(string sCodTurnoVin, string sCodTurnoVinRef)
        {
            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                // True when the 'JORNADA' value list has a row pairing the two turno codes in this
                // order, the first as Valor1 and the second as Valor2. The reversed pair would be
                // a different row. Null codes are compared as empty strings.
                cm.CommandText = "Select 1 From LISTAVALOR_TH Where CodListaValor='JORNADA' And Valor1=" + Motor.CrearParam(cm, "Valor1", sCodTurnoVin ?? "") +
                                 " And Valor2=" + Motor.CrearParam(cm, "Valor2", sCodTurnoVinRef ?? "");
                string strNumero = Motor.LeerEscalar(cm, "").ToString();
                if (strNumero != "")
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Obtiene el limite de horas compensables de la dependencia, de la tabla CompensatorioDependencia
        /// </summary>
        public decimal LimiteHorasExtrasXDependencia(string sCodDependencia)
        {
            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                // Dependency codes are matched by prefix: '%' is appended to the argument, so '01'
                // matches both '01' and '0105'. A null argument becomes '%' alone and matches
                // every row. Returns 0 when no row matches.
                cm.CommandText = "Select LimiteHoras From CompensatorioDependencia_TCL Where CodDependencia like " + Motor.CrearParam(cm, "CodDependencia", sCodDependencia + "%");
                decimal limite = decimal.Parse(Motor.LeerEscalar(cm, 0).ToString());
                return limite;
            }
        }

        /// <summary>
        /// Determina si en una FechaIni dada existe una Incapacidad
        /// </summary>
        public bool ExisteNovedadIncapacidad2(decimal NumVinculacion, DateTime FechaIni)
        {
            using (IDbConnection dbConnection = Motor.CrearConnection())
            {
                using(IDbCommand dbCommand = Motor.CrearCommand(dbConnection))
                {
                    decimal iNumeroDias = 0;
                    // Counts rows of NOVVINCULACION_TPP not in state 'A' whose FechaIni–FechaFin
                    // range contains the date. BETWEEN yields no match when FechaFin is NULL, so
                    // open-ended rows are never counted here, unlike the overloads below. The
                    // vinculación and the date are embedded as literals, and the command runs on
                    // its own connection.
                    dbCommand.CommandText = "SELECT COUNT(*) FROM NOVVINCULACION_TPP WHERE NumVinculacion = " + NumVinculacion + " AND (" + Motor.Sql.Fecha(FechaIni) + " BETWEEN FechaIni AND FechaFin) AND ESTADO <> 'A'";

                    iNumeroDias = decimal.Parse(Motor.LeerEscalar(dbCommand, "0").ToString());

                    if (iNumeroDias == 0) return false;
                    else return true;
                }
            }
        }

        /// <summary>
        /// Valida si existe novedad de incapacidad que cruce con la fecha de ocurrencia de la novedad
        /// </summary>
        /// <param name="NumVinculacion">Número de la vinculación.</param>
        /// <param name="FechaOcurrencia">Fecha de ocurrencia.</param>
        public bool ExisteNovedadIncapacidad(decimal NumVinculacion, DateTime FechaOcurrencia)
        {
            using (IDbConnection dbConnection = Motor.CrearConnection())
            {
                using (IDbCommand dbCommand = Motor.CrearCommand(dbConnection))
                {
                    // Counts rows not in state 'A' that started on or before the date and either
                    // have no end or end on or after it. An open-ended row starting on day 10
                    // therefore covers every later date.
                    dbCommand.CommandText = @"
                        SELECT COUNT(*) 
                        FROM NOVVINCULACION_TPP
                        WHERE   NumVinculacion = " + Motor.CrearParam(dbCommand, "NumVinculacion", NumVinculacion) + @" AND
                                FechaIni <= " + Motor.CrearParam(dbCommand, "FechaOcurrencia", FechaOcurrencia) + @" AND
                                (FechaFin IS NULL OR FechaFin >= " + Motor.NombreParam("FechaOcurrencia") + @") AND
                                Estado <> 'A'";

                    decimal iNumeroDias = decimal.Parse(Motor.LeerEscalar(dbCommand, "0").ToString());

                    if (iNumeroDias == 0) return false;
                    else return true;
                }
            }
        }

        /// <summary>
        /// Determina si en un rango de fechas existe una Incapacidad
        /// </summary>
        /// <param name="FechaIni">Fecha de inicio del rango.</param> 
        /// <param name="FechaFin">Fecha de fin del rango.</param>
        public bool ExisteNovedadIncapacidad(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin)
        {
            using (IDbConnection dbConnection = Motor.CrearConnection())
            {
                using(IDbCommand dbCommand = Motor.CrearCommand(dbConnection))
                {
                    // Overlap test between the row's range and the requested one: the row starts
                    // no later than FechaFin, and it either has no end or ends no earlier than
                    // FechaIni. Example: a row from day 10 to day 20 overlaps 18–25 (10 ≤ 25 and
                    // 20 ≥ 18) but not 21–25 (20 < 21).
                    dbCommand.CommandText = @"SELECT COUNT(*) 
                        FROM NOVVINCULACION_TPP
                        WHERE NumVinculacion = " + Motor.CrearParam(dbCommand, "NumVinculacion", NumVinculacion) + @" AND
                              ESTADO <> 'A' AND
                              (FechaIni <= " + Motor.CrearParam(dbCommand, "FechaFin", FechaFin)
                               + " AND (FechaFin IS NULL OR FechaFin >= " + Motor.CrearParam(dbCommand, "FechaIni", FechaIni) + "))";

                    decimal iNumeroDias = decimal.Parse(Motor.LeerEscalar(dbCommand, "0").ToString());

                    if (iNumeroDias == 0) return false;
                    else return true;
                }
            }
        }

        /// <summary>
        /// Determina si en un rango de fechas existe una situacion laboral que cruce
        /// </summary>       
        public bool ExisteNovSituacionLaboralQueCruza(decimal NumVinculacion, DateTime FechaIni, object FechaFin)
        {            
            IDbCommand cm;
            bool existe = false;
            // The configured situación laboral codes are read as a single string, '0' by default,
            // and spliced into IN ( ... ) as they stand. The setting must therefore hold a
            // comma-separated list the database accepts in that position.
            string codSituacionLaboral = Motor.LeerConfiguracion((int)EnumConfiguraciones.SituacionesLaboralesStrLoadData, "0").ToString();            
            using (IDbConnection cn = Motor.CrearConnection())
            {
                using (cm = Motor.CrearCommand(cn))
                {
                    // The connection is opened here because ExecuteReader needs an open
                    // connection; the using blocks close and release it.
                    cn.Open();
                    // Selects detail rows with one of the configured codes, a FechaIni, TipoReg
                    // other than 4 and Origen other than 6, newest start first.
                    cm.CommandText = " Select FechaIni, FechaFin from VinculacionDet_tpp WHERE Numvinculacion= " + NumVinculacion +
                             " AND  codsituacionlaboral in ( " + codSituacionLaboral +") And FechaIni is not null " +
                            " And TipoReg Not In (4) And Origen Not In (6) "  +
                            " Order By FechaIni desc ";
                   
                    using (IDataReader reader = cm.ExecuteReader())
                    {
                        // The loop stops once a row has set existe, so older rows after it are not
                        // examined.
                        while (reader.Read() && !existe)
                        {
                            DateTime fechini = reader.GetDateTime(0);
                            object fechaFinaux = reader.GetValue(1);
                            if (fechaFinaux != DBNull.Value)
                            {
                                DateTime fechafin = reader.GetDateTime(1);

                                // Each of the three tests against a situation with an end date
                                // sets existe on its own. The first fires when the request starts
                                // on or before the situation start and ends inside the situation.
                                // The second fires when the request start falls inside the
                                // situation. The third fires when the request covers the whole
                                // situation. With a situation from day 10 to day 20, requests
                                // 5–15, 12–30 and 5–25 are caught by the first, second and third
                                // test in turn. FechaFin is unboxed with (DateTime), so callers
                                // must pass a boxed DateTime; null or DBNull throws as soon as a
                                // test reaches the cast.
                                if (FechaIni.Date <= fechini.Date && ((DateTime)FechaFin).Date >= fechini.Date && ((DateTime)FechaFin).Date <= fechafin.Date)
                                    existe = true;

                                if (FechaIni.Date >= fechini.Date && FechaIni.Date <= fechafin.Date)
                                    existe = true;

                                if (FechaIni.Date <= fechini.Date && ((DateTime)FechaFin).Date >= fechafin.Date)
                                    existe = true;
                            }
                            else //si la fechaFin es nula, quiere decir que la situacion laboral se encuentra activa y por lo tanto no puede reportar novedad
                            {
                                // Against a situation with no end, the first test catches a
                                // request that starts on or before the situation's start and
                                // reaches it, and the second catches a request starting on or
                                // after that start. Example: with a situation open from day 10,
                                // requests 5–12 and any request starting on day 15 are caught,
                                // while a request 5–8 is not.
                                if ((FechaIni.Date <= fechini.Date && ((DateTime)FechaFin).Date >= fechini.Date))
                                    existe = true;

                                if (FechaIni.Date >= fechini.Date)
                                    existe = true;
                            }
                        }
                    }
                }
            }
            return existe;
        }

        /// <summary>
        /// Verifica si para un dia y vinculacion determinada existe novedad en la situacion laboral excluidas de la novedad
        /// </summary>
        /// <param name="NumVinculacion">Número de la vinculación.</param>
        /// <param name="FechaOcurrencia">Fecha de ocurrencia.</param>
        public bool ExisteNovSituacionLaboralQueCruza(decimal NumVinculacion, DateTime FechaOcurrencia)
        {
            using (IDbConnection dbConnection = Motor.CrearConnection())
            {
                string c_SituacionLaboral = Motor.LeerConfiguracion((int)EnumConfiguraciones.SituacionesLaboralesStrLoadData, "0").ToString();

                using (IDbCommand dbCommand = Motor.CrearCommand(dbConnection))
                {
                    // Single-date form: counts detail rows with the configured codes whose range
                    // covers FechaOcurrencia, with the same TipoReg and Origen exclusions as the
                    // range overload. A missing FechaFin counts as covering every later date.
                    dbCommand.CommandText = @"
                        SELECT COUNT(1) 
                        FROM VINCULACIONDET_TPP
                        WHERE   NUMVINCULACION = " + Motor.CrearParam(dbCommand, "NumVinculacion", NumVinculacion) + @" AND
                                FechaIni is not null AND
                                FECHAINI <= " + Motor.CrearParam(dbCommand, "FechaOcurrencia", FechaOcurrencia) + @" AND
                                (FECHAFIN IS NULL OR FECHAFIN >= " + Motor.NombreParam("FechaOcurrencia") + @") AND
                                codsituacionlaboral in (" + c_SituacionLaboral + @") And
                                TipoReg Not In (4) And 
                                Origen Not In (6) ";

                    decimal iNumeroDias = decimal.Parse(Motor.LeerEscalar(dbCommand, "0").ToString());

                    if (iNumeroDias == 0) return false;
                    else return true;
                }
            }
        }

        /// <summary>
        /// Obtiene el total de Hora extras realizadas por dependencia.
        /// </summary>
        /// <param name="dNumVinculacion">Vinculacion refrenciada (Horas extras).</param>
        /// <param name="sCodDependencia">Dependencia de la vinculacion refrenciada (Horas extras).</param>
        /// <param name="sAno">Año de la fecha en la que se realizaron las horas extras.</param>
        /// <param name="sMes">Mes de la fecha en la que se realizaron las horas extras.</param>
        public decimal TotalHorasExtrasXDependencia(decimal dNumVinculacion, string sCodDependencia, string sAno, string sMes)
        {
            IDbCommand cmHr;
            decimal dTotalHoras = 0;
            int MesIni = (int.Parse(sMes));
            int AnoIni = (int.Parse(sAno));
            int diaIni = 1;
            int diasfinmes = DateTime.DaysInMonth(AnoIni, MesIni);

            DateTime FechIni = new DateTime(AnoIni, MesIni, diaIni);
            DateTime FechaFin = new DateTime(AnoIni, MesIni, diasfinmes);
            using (cmHr = Motor.CrearCommand(cnBD))
            {
                // Adds two subtotals for the month. The first is the hours of every vinculación
                // with any detail row whose dependency code starts with sCodDependencia; the
                // second is the hours of rows whose CodDependenciaRef equals it exactly. UNION ALL
                // keeps both rows, and the outer SUM, which skips a NULL subtotal, adds them. So
                // 12 and 5 give 17, and 12 with no referenced rows gives 12.
                cmHr.CommandText = @"SELECT SUM(VALOR) FROM (select sum(Valor) VALOR from " +
                                    @" NovOcasional_TCL  where NumVinculacion in ( select vd.numvinculacion from vinculaciondet_tpp vd where vd.coddependencia like " + Motor.CrearParam(cmHr, "CodDependencia", sCodDependencia + "%") + ") and fechaocurrencia between " + Motor.Sql.Fecha(FechIni)
                                  + " AND " + Motor.Sql.Fecha(FechaFin) + @" UNION ALL " +
                                    @" select sum(Valor) VALOR from novocasional_tcl where coddependenciaref = " + Motor.CrearParam(cmHr, "CodDependenciaRef", sCodDependencia ?? "") + " and fechaocurrencia between " + Motor.Sql.Fecha(FechIni)
                                  + " AND " + Motor.Sql.Fecha(FechaFin) + ")";

                dTotalHoras = decimal.Parse(Motor.LeerEscalar(cmHr, 0).ToString());
                return dTotalHoras;
            }
        }

        /// <summary>
        /// Optiene el total de horas extras / nocturnas / domiunicales y festivas realizadas por una vinculacion en una fecha.
        /// </summary>
        /// <param name="dtFechaIni">Fecha inicial de busqueda para calcular el total de horas.</param>
        /// <param name="dtFechaFin">Fecha final de busqueda para calcular el total de horas.</param>
        /// <param name="sTipoJornada">Determina si la busqueda se realizará en domingos y feriados o en dias habiles con el campo (D o H).</param>
        /// <param name="dNumVinculacion">Numero de la vinculación a consultar.</param>
        /// <returns>Un decmal con el total de horas.</returns>
        public decimal TotalHorasExtrasXConcepto(DateTime dtFechaIni, DateTime dtFechaFin, string sTipoJornada, decimal dNumVinculacion)
        {
            using (IDbCommand cmHr = Motor.CrearCommand(cnBD))
            {
                // sTipoJornada 'N' keeps rows whose CODTURNOLABORAL is 4, any other value keeps
                // rows whose code is not 4, and a null argument throws at Equals. Rows with no
                // CODTURNOLABORAL are excluded either way. The total covers occurrence dates
                // within the range.
                cmHr.CommandText = @"SELECT SUM(N.VALOR) 
                                  FROM  NovOcasional_TCL N
                                  WHERE N.CODTURNOLABORAL IS NOT NULL AND
                                        N.CODTURNOLABORAL " + (sTipoJornada.Equals("N") ? " = " : " <> ") + @" 4 AND
                                        N.NUMVINCULACION = " + dNumVinculacion.ToString() + @" AND 
                                        N.fechaocurrencia between " + Motor.Sql.Fecha(dtFechaIni) + " AND " + Motor.Sql.Fecha(dtFechaFin);

                decimal dTotalHoras = decimal.Parse(Motor.LeerEscalar(cmHr, 0).ToString());
                return dTotalHoras;
            }
        }

        /// <summary>
        /// Verifica si en una vinculacion en una fecha tiene novedades horas extras en la jornada contraria (Nocturno  y Diumiculoe / Festivo /  Laboral, Extra.
        /// </summary>
        /// <param name="dtFechaOcurrencia">Fecha a consultar.</param>
        /// <param name="sTipoJornada">Determina si la busqueda se realizará en domingos y feriados o en dias habiles con el campo (D o H).</param>
        /// <param name="dNumVinculacion">Numero de la vinculación a consultar.</param>
        /// <returns>Verdadero si hay regostros de horas extra en la jornada contraria, falso en caso contrario.</returns>
        public bool TieneHorasExtraEnJornadaContraria(DateTime dtFechaOcurrencia, string sTipoJornada, decimal dNumVinculacion)
        {
            using (IDbCommand cmHr = Motor.CrearCommand(cnBD))
            {
                // Mirrors TotalHorasExtrasXConcepto with the comparison reversed: for 'N' it
                // counts rows whose code is not 4, otherwise rows whose code is 4.
                // Motor.Sql.TruncDate truncates the stored occurrence date, so any time of day on
                // the given date matches.
                cmHr.CommandText = @"SELECT COUNT(1) 
                                  FROM  NovOcasional_TCL N
                                  WHERE N.CODTURNOLABORAL IS NOT NULL AND
                                        N.CODTURNOLABORAL " + (sTipoJornada.Equals("N") ? " <> " : " = ") + @" 4 AND
                                        N.NUMVINCULACION = " + dNumVinculacion.ToString() + @" AND 
                                        " + Motor.Sql.TruncDate("N.fechaocurrencia") + " = " + Motor.Sql.Fecha(dtFechaOcurrencia.Date);

                decimal iCantidad = decimal.Parse(Motor.LeerEscalar(cmHr, 0).ToString());
                return iCantidad > 0;
            }
        }
        
        /// <summary>
        /// Optiene el total de horas realizadas por concepto aplicado un filtro menos la secuencia.
        /// </summary>
        public decimal TotalHorasExtrasXConceptoUpd(decimal dNumVinculacion, decimal dSecuencia, DateTime dtFechaIni, DateTime dtFechaFin, string sTipoJornada)
        {
            IDbCommand cmHr;
            decimal dTotalHoras = 0;            
            using (cmHr = Motor.CrearCommand(cnBD))
            {
                // Same total as TotalHorasExtrasXConcepto, but leaving out one
                // SecuenciaNovOcasional. Example: rows with sequences 1, 2 and 3 holding 3, 5 and
                // 2 hours, with dSecuencia 2, give 5. The sequence is written into the SQL as a
                // quoted string.
                cmHr.CommandText = @"select sum(N.Valor) 
                                  from  NovOcasional_TCL N
                                  WHERE N.CODTURNOLABORAL IS NOT NULL AND
                                        N.CODTURNOLABORAL " + (sTipoJornada.Equals("N") ? " = " : " <> ") + @" 4 AND
                                        N.numvinculacion = " + dNumVinculacion.ToString() + @" and 
                                        N.SecuenciaNovOcasional <> '" + dSecuencia.ToString() + @"' AND
                                        N.fechaocurrencia between " + Motor.Sql.Fecha(dtFechaIni) + " AND " + Motor.Sql.Fecha(dtFechaFin);

                dTotalHoras = decimal.Parse(Motor.LeerEscalar(cmHr, 0).ToString());
                return dTotalHoras;
            }
        }


        /// <summary>
        /// Verifica si el concepto pertenece a un concepto que puede reportar referencias en horas extras
        /// </summary>
        public bool EsConceptoParaReferencia( string sCodConcepto)
        {
            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                // True when AliasNumeroDet_TH maps the concept under alias 'CONCEPTOHORASEXT' with
                // CodSalida 1. A null concept is compared as an empty string.
                cm.CommandText = "Select 'X' from AliasNumeroDet_TH AN Where CodAliasNumero = 'CONCEPTOHORASEXT' and AN.CodEntrada = " + Motor.CrearParam(cm, "CodEntrada", sCodConcepto ?? "") + "  And CodSalida = 1";
                string extra = Motor.LeerEscalar(cm, "").ToString();
                 if (extra == "") return false; else return true;
            }
        }

        /// <summary>
        /// Verifica si el concepto existe en tabla.
        /// </summary>
        /// <param name="sCodConcepto">Codigo del concepto a consultar.</param>
        /// <returns></returns>
        public bool ExisteConcepto(string sCodConcepto)
        {
            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                // True when the code exists in Concepto_tcl at all. Unlike
                // ValidaConceptoNovOcasional, it does not check Activo or EsNovedad.
                cm.CommandText = "Select 'X' from Concepto_tcl Where CodConcepto = " + Motor.CrearParam(cm, "CodConcepto", sCodConcepto ?? "");
                string extra = Motor.LeerEscalar(cm, "").ToString();
                if (extra == "") return false; else return true;
            }
        }


        /// <summary>
        /// Método que valida las novedades ocasionales a partir de los parámetros
        /// </summary>
        public bool ValidarNovedadesOcasionales(decimal NumVinculacion, decimal Origen, decimal DetOrigen)
        {
            decimal cantidad;
            IDbCommand cm;
            using (cm = Motor.CrearCommand(cnBD))
            {
                cm.CommandText = "SELECT 1 FROM NOVOCASIONAL_TCL NOC WHERE NOC.NUMVINCULACION = " + Motor.CrearParam(cm, "NUMVINCULACION", NumVinculacion)
                    + " AND NOC.ORIGEN = " + Motor.CrearParam(cm, "ORIGEN", Origen) + " AND NOC.DETORIGEN = " + Motor.CrearParam(cm, "DETORIGEN", DetOrigen);

                cantidad = Convert.ToDecimal(Motor.LeerEscalar(cm, 0).ToString());
            }
            // The query returns 1 for a matching row and LeerEscalar falls back to 0, so this
            // comparison is true whenever at least one row has this vinculación, Origen and
            // DetOrigen.
            if (cantidad == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Inserta una novedad para la Reliquidacion de la Liquidacion.
        /// </summary>
        /// <param name="Modelo">Modelo con los datos de la novedad a insertar.</param>
        public void InsertarNovedadReliq(NovReliquidacion_MCL Modelo)
        {

            // Adds the model through the liquidación entity context and saves at once. There is no
            // permission check and no audit entry, and the context is disposed when the call ends.
            using (BDContextoLiquidacion bd = new BDContextoLiquidacion(Motor))
            {
                bd.NovReliquidacion_MCL.Add(Modelo);
                bd.SaveChanges();
            }

        }

        public void borarrNovReliquidacion(EvbeLio.CL.Modelo.NovReliquidacion_MCL Modelo)
        {
            NovReliquidacion_MCL model = new NovReliquidacion_MCL();
            using (BDContextoLiquidacion bd = new BDContextoLiquidacion(Motor))
            {
                // Removes only the first row found for the model's vinculación and FECHAINI in
                // state 'P'. Other rows with the same values stay, and when none matches nothing
                // is saved.
                model = bd.NovReliquidacion_MCL.Where(m => m.NUMVINCULACION == Modelo.NUMVINCULACION && m.FECHAINI == Modelo.FECHAINI && m.ESTADO == "P").FirstOrDefault();
                if (model != null)
                {
                    bd.NovReliquidacion_MCL.Remove(model);
                    bd.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Obtiene la cantidad de novedades para la Reliquidacion de la Liquidacion.
        /// </summary>
        /// <param name="NumVinculacion">NumVinculacion de la novedad a consultar.</param>
        /// <param name="FechaIni">FechaInico de la novedad a consultar.</param>
        /// <param name="FechaLiq">FechaLiquidacion de la novedad a consultar.</param>
        /// <param name="Origen">Origen de la novedad a consultar.</param>
        /// <returns>Numero de novedades</returns>
        public decimal Seleccionar(decimal NumVinculacion, DateTime FechaIni, DateTime FechaLiq, decimal Origen)
        {
            decimal cantidad = 0;

            using (BDContextoLiquidacion bd = new BDContextoLiquidacion(Motor))
            {

                // DateTime.MinValue in FechaLiq means the liquidation date is not filtered; any
                // other value must match exactly. The int count is widened to decimal.
                if (FechaLiq != DateTime.MinValue)
                    cantidad = bd.NovReliquidacion_MCL.Where(m => m.NUMVINCULACION == NumVinculacion && m.FECHAINI == FechaIni && m.FECHALIQUIDACION == FechaLiq && m.ORIGEN == Origen).Count();
                else
                    cantidad = bd.NovReliquidacion_MCL.Where(m => m.NUMVINCULACION == NumVinculacion && m.FECHAINI == FechaIni && m.ORIGEN == Origen).Count();
            }

            return cantidad;
        }

        /// <summary>
        /// Borra novedades no definitivas que estan poco tiempo en la DB y borra la interrupcion de la misma en la BD
        /// </summary>
        /// <param name="NumVinculacion">número de la vinculación.</param>
        /// <param name="FechaEliminado">Fecha de la eliminación.</param>
        /// <param name="CodConcepto">Codigo del concepto.</param>
        public void BorrarNovedadInterrumpida(decimal NumVinculacion, DateTime FechaEliminado, string CodConcepto)
        {
            IDbCommand cmFiltro;
            using (cmFiltro = Motor.CrearCommand(cnBD))
            {
                // Works on NOVPERIODICA_TCL, not on the occasional table. It deletes the concept's
                // rows for the vinculación that start exactly on FechaEliminado and are in state
                // 'R', with no permission check and no audit entry.
                cmFiltro.CommandText = "Delete from NOVPERIODICA_TCL" +
                                       " Where NumVinculacion = " + Motor.CrearParam(cmFiltro, "NumVinculacion") +
                                       " and CodConcepto = " + Motor.CrearParam(cmFiltro, "CodConcepto") +
                                       " and FECHAINI = " + Motor.CrearParam(cmFiltro, "FechaIni") +
                                       " and ESTADO = 'R'" ;

                Motor.ValorParam(cmFiltro, "NumVinculacion", NumVinculacion);


                Motor.ValorParam(cmFiltro, "CodConcepto", CodConcepto);

                Motor.ValorParam(cmFiltro, "FechaIni", FechaEliminado);
                

                Motor.EjecutarNoQuery(cmFiltro);
            }
        }

        /// <summary>
        /// Inserta una novedad de programación de horas dentro de una transacción
        /// </summary>
        public void InsertarNovedad(EvbeLio.CL.Modelo.NovOcasional_MCL Modelo)
        {
            using (BDContextoProgramacionHoras contexto = new BDContextoProgramacionHoras(Motor))
            {
                using (var dbContextTransaction = contexto.Database.BeginTransaction())
                {
                    // ORIGEN is overwritten on the caller's own model before it is added, so any
                    // origin the caller set is replaced with Origen_ProgramacionHoras, and the
                    // caller sees the change afterwards.
                    Modelo.ORIGEN = Origen_ProgramacionHoras;
                    contexto.NovOcasional_MCL.Add(Modelo);
                    contexto.SaveChanges();

                    // Commit is reached only after SaveChanges succeeds. If SaveChanges throws,
                    // the transaction is disposed without a commit.
                    dbContextTransaction.Commit();
                }
            }
            
        }

        /// <summary>
        /// Método que borra todas las novedades generadas con estado E (simuladas) que fueron generadas en la simulador de Presupuesto
        /// </summary>
        public bool BorrarNovedadesSimuladas(decimal NumVinculacion, DateTime FechaOcurrencia, string CodConcepto, DateTime FechaLiquidacion)
        {
            using (IDbCommand cmFiltro = Motor.CrearCommand(cnBD))
            {
                decimal iContador = 0;
                string strSql;

                // Construir query
                strSql = "Select count(*) From NOVOCASIONAL_TCL WHERE Estado = 'E' and Origen=1";
                // Each filter applies only when its argument differs from its "no filter" value: 0
                // for the vinculación, the empty string for the concept and default(DateTime) for
                // both dates. With every argument at those values, all rows in state 'E' with
                // Origen 1 are counted. The occurrence date is bound under the parameter name
                // FechaIni.
                if (NumVinculacion != 0)
                {
                    strSql += " and NumVinculacion =" + Motor.CrearParam(cmFiltro, "NumVinculacion");
                    Motor.ValorParam(cmFiltro, "NumVinculacion", NumVinculacion);
                }
                if (CodConcepto != "")
                {
                    strSql += " and CodConcepto =" + Motor.CrearParam(cmFiltro, "CodConcepto");
                    Motor.ValorParam(cmFiltro, "CodConcepto", CodConcepto);
                }
                if (FechaOcurrencia != new DateTime())
                {
                    strSql += " and FECHAOCURRENCIA =" + Motor.CrearParam(cmFiltro, "FechaIni");
                    Motor.ValorParam(cmFiltro, "FechaIni", FechaOcurrencia);
                }
                if (FechaLiquidacion != new DateTime())
                {
                    strSql += " and FechaLiquidacion =" + Motor.CrearParam(cmFiltro, "FechaLiquidacion");
                    Motor.ValorParam(cmFiltro, "FechaLiquidacion", FechaLiquidacion);
                }
                cmFiltro.CommandText = strSql;

                // Conteo de filas
                iContador = Convert.ToDecimal(Motor.LeerEscalar(cmFiltro, 0));

                // Si existen datos
                if (iContador > 0)
                {
                    // Construye la sentencia DELETE
                    using (IDbCommand cmFiltroBorrar = Motor.CrearCommand(cnBD))
                    {
                        // The delete rebuilds the same conditions on a second command, so the
                        // count and the delete cover the same rows only while both blocks stay
                        // identical. The method returns true when the count was above zero, not
                        // the number of rows deleted.
                        strSql = "Delete from NOVOCASIONAL_TCL WHERE ESTADO = 'E' and Origen=1";
                        if (NumVinculacion != 0)
                        {
                            strSql += " and NumVinculacion =" + Motor.CrearParam(cmFiltroBorrar, "NumVinculacion");
                            Motor.ValorParam(cmFiltroBorrar, "NumVinculacion", NumVinculacion);
                        }
                        if (CodConcepto != "")
                        {
                            strSql += " and CodConcepto =" + Motor.CrearParam(cmFiltroBorrar, "CodConcepto");
                            Motor.ValorParam(cmFiltroBorrar, "CodConcepto", CodConcepto);
                        }
                        if (FechaOcurrencia != new DateTime())
                        {
                            strSql += " and FECHAOCURRENCIA =" + Motor.CrearParam(cmFiltroBorrar, "FechaIni");
                            Motor.ValorParam(cmFiltroBorrar, "FechaIni", FechaOcurrencia);
                        }
                        if (FechaLiquidacion != new DateTime())
                        {
                            strSql += " and FechaLiquidacion =" + Motor.CrearParam(cmFiltroBorrar, "FechaLiquidacion");
                            Motor.ValorParam(cmFiltroBorrar, "FechaLiquidacion", FechaLiquidacion);
                        }
                        cmFiltroBorrar.CommandText = strSql;
                        Motor.EjecutarNoQuery(cmFiltroBorrar);
                        cmFiltroBorrar.Dispose();

                        cmFiltro.Dispose();

                        // Registros eliminados
                        return true;
                    }
                }

                // No se eliminó ningún registro
                cmFiltro.Dispose();
                return false;
            }
        }

        /// <summary>
        /// Obtiene el numero de dias de una determianda incapacidad
        /// </summary>
        public decimal NumeroDiasIncapacidad(decimal NumVinculacion, DateTime FechaIni)
        {
            using (IDbConnection dbConnection = Motor.CrearConnection())
            {
                using(IDbCommand dbCommand = Motor.CrearCommand(dbConnection))
                {
                    // Sums Motor.Sql.restarDias over the rows not in state 'A' whose range
                    // contains FechaIni. As with BETWEEN elsewhere, rows with no FechaFin are left
                    // out. The values are interpolated straight into the SQL text.
                    dbCommand.CommandText = $"SELECT SUM({ Motor.Sql.restarDias("FechaIni", "FechaFin") }) FROM NOVVINCULACION_TPP WHERE NumVinculacion = { NumVinculacion } AND ({ Motor.Sql.Fecha(FechaIni) } BETWEEN FechaIni AND FechaFin) AND ESTADO <> 'A'";

                    decimal iNumeroDias = decimal.Parse(Motor.LeerEscalar(dbCommand, "0").ToString());

                    // One is added once to the summed total, not once per row, to make the count
                    // inclusive. Example: a single row whose difference is 4 gives 5, two rows
                    // with 4 and 2 give 7, and no rows give 0.
                    return ( iNumeroDias > 0 ) ? iNumeroDias + 1 : iNumeroDias;
                }
            }
        }

    }
}
