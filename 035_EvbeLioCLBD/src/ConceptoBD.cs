using System.Data;
using EvbeLio.CL.Modelo;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
	/// <summary>
	/// Clase que define la estructura de la tabla Concepto_TCL que viene de la base de datos
	/// </summary>
	public class ConceptoBD : BaseBD
	{
		/// <summary>
		/// Holds the single concept row shared by Seleccionar and the audit steps. Each Seleccionar
		/// overwrites it.
		/// </summary>
		private ConceptoDs dsConcepto;
		private IDbCommand dcIns;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
		private IDbCommand dcSel;
		private IDbCommand dcSelFiltro;
		private IDbCommand dcSelConcepto;
		private IDbConnection cnBD;
		private IDbDataAdapter daDatos;
		private IDbDataAdapter daFiltro;
		public DataSet dsFiltro;
		private IDbDataAdapter daConcepto;
		public DataSet dsConceptos;

		/// <summary>
		/// Constructor con parametros que recibe el objeto motor de base de datos
		/// </summary>
		public ConceptoBD(Motor MotorBD) : base(MotorBD)
		{
			// This dataset must provide a Concepto_TCL table, which every audit step serializes.
			dsConcepto = new ConceptoDs();	

			// One connection is shared by all commands built here and by the per-call commands in
			// the lookup methods.
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			daDatos = Motor.CrearDataAdapter(dcSel);
			// Every column named here needs a matching CrearParam name and a ValorParam call in
			// Insertar. Adding a column means touching the insert, update and select texts and
			// both method signatures together.
			dcIns.CommandText = 
						"Insert into Concepto_TCL" + 
							"(CodConcepto,Concepto,TipoConcepto,PrioridadDescuento,EsNovedad,EsGravable,EsDeducibleRetencion" + 
							",Activo,TipoTercero,CodTercero,CodFondoTipo,CodConceptoBase,ObsConcepto,CodUnidadNovedad" + 
							",CodReglaValidacion,CodDominio,FuncionNovedad,PuedeCambiarTipo,Ajustable,Provisionable" + 
							",EsNovedadProporcional,EsMultiNovedad,MetodoRedondeo,DecimalEsRedondeo, EsBeneficio, DescuentoLibranzaTipo, Intervenido, CodTerceroIntervencion, CodigoProceso, EsPrestacionGALBEDEX, EsSalarial)" + 
							" values" + 
							"(" + Motor.CrearParam(dcIns, "CodConcepto") +
							"," + Motor.CrearParam(dcIns, "Concepto") +
							"," + Motor.CrearParam(dcIns, "TipoConcepto") +
							"," + Motor.CrearParam(dcIns, "PrioridadDescuento") +
							"," + Motor.CrearParam(dcIns, "EsNovedad") +
							"," + Motor.CrearParam(dcIns, "EsGravable") +
							"," + Motor.CrearParam(dcIns, "EsDeducibleRetencion") +
							"," + Motor.CrearParam(dcIns, "Activo") +
							"," + Motor.CrearParam(dcIns, "TipoTercero") +
							"," + Motor.CrearParam(dcIns, "CodTercero") +
							"," + Motor.CrearParam(dcIns, "CodFondoTipo") +
							"," + Motor.CrearParam(dcIns, "CodConceptoBase") +
							"," + Motor.CrearParam(dcIns, "ObsConcepto") +
							"," + Motor.CrearParam(dcIns, "CodUnidadNovedad") +
							"," + Motor.CrearParam(dcIns, "CodReglaValidacion") +
							"," + Motor.CrearParam(dcIns, "CodDominio") +
							"," + Motor.CrearParam(dcIns, "FuncionNovedad") +
							"," + Motor.CrearParam(dcIns, "PuedeCambiarTipo") +
							"," + Motor.CrearParam(dcIns, "Ajustable") +
							"," + Motor.CrearParam(dcIns, "Provisionable") +
							"," + Motor.CrearParam(dcIns, "EsNovedadProporcional") +
							"," + Motor.CrearParam(dcIns, "EsMultiNovedad") +
							"," + Motor.CrearParam(dcIns, "MetodoRedondeo") +
							"," + Motor.CrearParam(dcIns, "DecimalEsRedondeo") +
							"," + Motor.CrearParam(dcIns, "EsBeneficio") +
							"," + Motor.CrearParam(dcIns, "DescuentoLibranzaTipo") +
							"," + Motor.CrearParam(dcIns, "Intervenido") +
							"," + Motor.CrearParam(dcIns, "CodTerceroIntervencion") +
							"," + Motor.CrearParam(dcIns, "CodigoProceso") +
							"," + Motor.CrearParam(dcIns, "EsPrestacionGALBEDEX") +
							"," + Motor.CrearParam(dcIns, "EsSalarial") + ")";
			// The key CodConcepto only appears in the where clause, so this statement can never
			// change a concept's code.
			dcUpd.CommandText = 
						 "Update Concepto_TCL set " + 
							"Concepto=" + Motor.CrearParam(dcUpd, "Concepto") +
							",TipoConcepto=" + Motor.CrearParam(dcUpd, "TipoConcepto") +
							",PrioridadDescuento=" + Motor.CrearParam(dcUpd, "PrioridadDescuento") +
							",EsNovedad=" + Motor.CrearParam(dcUpd, "EsNovedad") +
							",EsGravable=" + Motor.CrearParam(dcUpd, "EsGravable") +
							",EsDeducibleRetencion=" + Motor.CrearParam(dcUpd, "EsDeducibleRetencion") +
							",Activo=" + Motor.CrearParam(dcUpd, "Activo") +
							",TipoTercero=" + Motor.CrearParam(dcUpd, "TipoTercero") +
							",CodTercero=" + Motor.CrearParam(dcUpd, "CodTercero") +
							",CodFondoTipo=" + Motor.CrearParam(dcUpd, "CodFondoTipo") +
							",CodConceptoBase=" + Motor.CrearParam(dcUpd, "CodConceptoBase") +
							",ObsConcepto=" + Motor.CrearParam(dcUpd, "ObsConcepto") +
							",CodUnidadNovedad=" + Motor.CrearParam(dcUpd, "CodUnidadNovedad") +
							",CodReglaValidacion=" + Motor.CrearParam(dcUpd, "CodReglaValidacion") +
							",CodDominio=" + Motor.CrearParam(dcUpd, "CodDominio") +
							",FuncionNovedad=" + Motor.CrearParam(dcUpd, "FuncionNovedad") +
							",PuedeCambiarTipo=" + Motor.CrearParam(dcUpd, "PuedeCambiarTipo") +
							",Ajustable=" + Motor.CrearParam(dcUpd, "Ajustable") +
							",Provisionable=" + Motor.CrearParam(dcUpd, "Provisionable") +
							",EsNovedadProporcional=" + Motor.CrearParam(dcUpd, "EsNovedadProporcional") +
							",EsMultiNovedad=" + Motor.CrearParam(dcUpd, "EsMultiNovedad") +
							",MetodoRedondeo=" + Motor.CrearParam(dcUpd, "MetodoRedondeo") +
							",DecimalEsRedondeo=" + Motor.CrearParam(dcUpd, "DecimalEsRedondeo") +
							",EsBeneficio=" + Motor.CrearParam(dcUpd, "EsBeneficio") +
							",DescuentoLibranzaTipo=" + Motor.CrearParam(dcUpd, "DescuentoLibranzaTipo") +
							",Intervenido=" + Motor.CrearParam(dcUpd, "Intervenido") +
							",CodTerceroIntervencion=" + Motor.CrearParam(dcUpd, "CodTerceroIntervencion") +
							",CodigoProceso=" + Motor.CrearParam(dcUpd, "CodigoProceso") +
							",EsPrestacionGALBEDEX=" + Motor.CrearParam(dcUpd, "EsPrestacionGALBEDEX") +
							",EsSalarial=" + Motor.CrearParam(dcUpd, "EsSalarial") +
						 " where " + 
							"CodConcepto=" + Motor.CrearParam(dcUpd, "CodConcepto");
			dcDel.CommandText = 
						"Delete from Concepto_TCL " + 
						 " where " + 
							"CodConcepto=" + Motor.CrearParam(dcDel, "CodConcepto");
			// The column list mirrors the insert, so the Concepto_TCL table loaded into dsConcepto
			// has the same shape the audit serializer receives after each write.
			dcSel.CommandText = 
						"Select CodConcepto,Concepto,TipoConcepto,PrioridadDescuento,EsNovedad,EsGravable" +
							",EsDeducibleRetencion,Activo,TipoTercero,CodTercero,CodFondoTipo,CodConceptoBase" +
							",ObsConcepto,CodUnidadNovedad,CodReglaValidacion,CodDominio,FuncionNovedad" +
							",PuedeCambiarTipo,Ajustable,Provisionable,EsNovedadProporcional,EsMultiNovedad" +
							",MetodoRedondeo,DecimalEsRedondeo, EsBeneficio, DescuentoLibranzaTipo, Intervenido, CodTerceroIntervencion, CodigoProceso, EsPrestacionGALBEDEX, EsSalarial from Concepto_TCL " + 
						 " where " + 
							"CodConcepto=" + Motor.CrearParam(dcSel, "CodConcepto");
		}

		/// <summary>
		/// Only the managed path disposes the connection, dataset and commands. On the finalizer
		/// path the references are just cleared before the base class runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				cnBD.Dispose();
				dsConcepto.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
			}
			cnBD = null;
			dsConcepto = null;
			dcIns = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Método que inserta un nuevo registro en la base de datos
		/// </summary>
		/// <param name="CodConcepto">Corresponde al campo CodConcepto de la tabla CONCEPTO_TCL</param>
		/// <param name="Concepto">Corresponde al campo Concepto de la tabla CONCEPTO_TCL</param>
		/// <param name="TipoConcepto">Corresponde al campo TipoConcepto de la tabla CONCEPTO_TCL</param>
		/// <param name="PrioridadDescuento">Corresponde al campo PrioridadDescuento de la tabla CONCEPTO_TCL</param>
		/// <param name="EsNovedad">Corresponde al campo EsNovedad de la tabla CONCEPTO_TCL</param>
		/// <param name="EsGravable">Corresponde al campo EsGravable de la tabla CONCEPTO_TCL</param>
		/// <param name="EsDeducibleRetencion">Corresponde al campo EsDeducibleRetencion de la tabla CONCEPTO_TCL</param>
		/// <param name="Activo">Corresponde al campo Activo de la tabla CONCEPTO_TCL</param>
		/// <param name="TipoTercero">Corresponde al campo TipoTercero de la tabla CONCEPTO_TCL</param>
		/// <param name="CodTercero">Corresponde al campo CodTercero de la tabla CONCEPTO_TCL</param>
		/// <param name="CodFondoTipo">Corresponde al campo CodFondoTipo de la tabla CONCEPTO_TCL</param>
		/// <param name="CodConceptoBase">Corresponde al campo CodConceptoBase de la tabla CONCEPTO_TCL</param>
		/// <param name="ObsConcepto">Corresponde al campo ObsConcepto de la tabla CONCEPTO_TCL</param>
		/// <param name="CodUnidadNovedad">Corresponde al campo CodUnidadNovedad de la tabla CONCEPTO_TCL</param>
		/// <param name="CodReglaValidacion">Corresponde al campo CodReglaValidacion de la tabla CONCEPTO_TCL</param>
		/// <param name="CodDominio">Corresponde al campo CodDominio de la tabla CONCEPTO_TCL</param>
		/// <param name="FuncionNovedad">Corresponde al campo FuncionNovedad de la tabla CONCEPTO_TCL</param>
		/// <param name="PuedeCambiarTipo">Corresponde al campo PuedeCambiarTipo de la tabla CONCEPTO_TCL</param>
		/// <param name="Ajustable">Corresponde al campo Ajustable de la tabla CONCEPTO_TCL</param>
		/// <param name="Provisionable">Corresponde al campo Provisionable de la tabla CONCEPTO_TCL</param>
		/// <param name="EsNovedadProporcional">Corresponde al campo EsNovedadProporcional de la tabla CONCEPTO_TCL</param>
		/// <param name="EsMultiNovedad">Corresponde al campo EsMultiNovedad de la tabla CONCEPTO_TCL</param>
		/// <param name="MetodoRedondeo">Corresponde al campo MetodoRedondeo de la tabla CONCEPTO_TCL</param>
		/// <param name="DecimalEsRedondeo">Corresponde al campo DecimalEsRedondeo de la tabla CONCEPTO_TCL</param>
		/// <param name="EsBeneficio">Corresponde al campo EsBeneficio de la tabla CONCEPTO_TCL</param>
		/// <param name="DescuentoLibranzaTipo">Corresponde al campo DescuentoLibranzaTipo de la tabla CONCEPTO_TCL</param>
		/// <param name="Intervenido">Corresponde al campo Intervenido de la tabla CONCEPTO_TCL</param>
		/// <param name="CodTerceroIntervencion">Corresponde al campo CodTerceroIntervencion de la tabla CONCEPTO_TCL</param>
		/// <param name="CodigoProceso">Corresponde al campo CodigoProceso de la tabla CONCEPTO_TCL</param>
		/// <param name="EsPrestacionGALBEDEX">Corresponde al campo EsPrestacionGALBEDEX de la tabla CONCEPTO_TCL</param>
		/// <param name="EsSalarial">Corresponde al campo EsSalarial de la tabla CONCEPTO_TCL</param>
		public void Insertar(string CodConcepto, string Concepto, string TipoConcepto, decimal PrioridadDescuento, string EsNovedad, string EsGravable, string EsDeducibleRetencion, string Activo, object TipoTercero, object CodTercero, object CodFondoTipo, object CodConceptoBase, object ObsConcepto, object CodUnidadNovedad, object CodReglaValidacion, object CodDominio, object FuncionNovedad, string PuedeCambiarTipo, string Ajustable, string Provisionable, string EsNovedadProporcional, string EsMultiNovedad, decimal MetodoRedondeo, decimal DecimalEsRedondeo, string EsBeneficio, string DescuentoLibranzaTipo, object Intervenido, object CodTerceroIntervencion, object CodigoProceso, string EsPrestacionGALBEDEX = "N", string EsSalarial = "N")
		{
			// Permission is checked before any parameter is bound or any statement runs, so a
			// denied caller never reaches the insert or the audit trail.
			Motor.Seguridad.Permiso("Concepto","I");
			Motor.ValorParam(dcIns, "CodConcepto", CodConcepto);
			Motor.ValorParam(dcIns, "Concepto", Concepto);
			Motor.ValorParam(dcIns, "TipoConcepto", TipoConcepto);
			Motor.ValorParam(dcIns, "PrioridadDescuento", PrioridadDescuento);
			Motor.ValorParam(dcIns, "EsNovedad", EsNovedad);
			Motor.ValorParam(dcIns, "EsGravable", EsGravable);
			Motor.ValorParam(dcIns, "EsDeducibleRetencion", EsDeducibleRetencion);
			Motor.ValorParam(dcIns, "Activo", Activo);
			Motor.ValorParam(dcIns, "TipoTercero", TipoTercero);
			Motor.ValorParam(dcIns, "CodTercero", CodTercero);
			Motor.ValorParam(dcIns, "CodFondoTipo", CodFondoTipo);
			Motor.ValorParam(dcIns, "CodConceptoBase", CodConceptoBase);
			Motor.ValorParam(dcIns, "ObsConcepto", ObsConcepto);
			Motor.ValorParam(dcIns, "CodUnidadNovedad", CodUnidadNovedad);
			Motor.ValorParam(dcIns, "CodReglaValidacion", CodReglaValidacion);
			Motor.ValorParam(dcIns, "CodDominio", CodDominio);
			Motor.ValorParam(dcIns, "FuncionNovedad", FuncionNovedad);
			Motor.ValorParam(dcIns, "PuedeCambiarTipo", PuedeCambiarTipo);
			Motor.ValorParam(dcIns, "Ajustable", Ajustable);
			Motor.ValorParam(dcIns, "Provisionable", Provisionable);
			Motor.ValorParam(dcIns, "EsNovedadProporcional", EsNovedadProporcional);
			Motor.ValorParam(dcIns, "EsMultiNovedad", EsMultiNovedad);
			Motor.ValorParam(dcIns, "MetodoRedondeo", MetodoRedondeo);
			Motor.ValorParam(dcIns, "DecimalEsRedondeo", DecimalEsRedondeo);
			Motor.ValorParam(dcIns, "EsBeneficio", EsBeneficio);
			Motor.ValorParam(dcIns, "DescuentoLibranzaTipo", DescuentoLibranzaTipo);
			Motor.ValorParam(dcIns, "Intervenido", Intervenido);
			Motor.ValorParam(dcIns, "CodTerceroIntervencion", CodTerceroIntervencion);
			Motor.ValorParam(dcIns, "CodigoProceso", CodigoProceso);
			Motor.ValorParam(dcIns, "EsPrestacionGALBEDEX", EsPrestacionGALBEDEX);
			Motor.ValorParam(dcIns, "EsSalarial", EsSalarial);

			Motor.EjecutarNoQuery(dcIns);

			// The row is re-read after the insert so the audit record holds what the database
			// stored, not only the arguments. Under MySql with an open transaction this re-read is
			// skipped and the table keeps its earlier contents.
			Seleccionar(CodConcepto, true);
			string json = Motor.Auditoria.SerializarJson(dsConcepto.Tables["Concepto_TCL"]);
			Motor.Auditoria.Pista("CL", "Concepto", "I", json);
		}

		/// <summary>
		/// Método que actualiza un registro en la base de datos
		/// </summary>
		/// <param name="CodConcepto">Corresponde al campo CodConcepto de la tabla CONCEPTO_TCL</param>
		/// <param name="Concepto">Corresponde al campo Concepto de la tabla CONCEPTO_TCL</param>
		/// <param name="TipoConcepto">Corresponde al campo TipoConcepto de la tabla CONCEPTO_TCL</param>
		/// <param name="PrioridadDescuento">Corresponde al campo PrioridadDescuento de la tabla CONCEPTO_TCL</param>
		/// <param name="EsNovedad">Corresponde al campo EsNovedad de la tabla CONCEPTO_TCL</param>
		/// <param name="EsGravable">Corresponde al campo EsGravable de la tabla CONCEPTO_TCL</param>
		/// <param name="EsDeducibleRetencion">Corresponde al campo EsDeducibleRetencion de la tabla CONCEPTO_TCL</param>
		/// <param name="Activo">Corresponde al campo Activo de la tabla CONCEPTO_TCL</param>
		/// <param name="TipoTercero">Corresponde al campo TipoTercero de la tabla CONCEPTO_TCL</param>
		/// <param name="CodTercero">Corresponde al campo CodTercero de la tabla CONCEPTO_TCL</param>
		/// <param name="CodFondoTipo">Corresponde al campo CodFondoTipo de la tabla CONCEPTO_TCL</param>
		/// <param name="CodConceptoBase">Corresponde al campo CodConceptoBase de la tabla CONCEPTO_TCL</param>
		/// <param name="ObsConcepto">Corresponde al campo ObsConcepto de la tabla CONCEPTO_TCL</param>
		/// <param name="CodUnidadNovedad">Corresponde al campo CodUnidadNovedad de la tabla CONCEPTO_TCL</param>
		/// <param name="CodReglaValidacion">Corresponde al campo CodReglaValidacion de la tabla CONCEPTO_TCL</param>
		/// <param name="CodDominio">Corresponde al campo CodDominio de la tabla CONCEPTO_TCL</param>
		/// <param name="FuncionNovedad">Corresponde al campo FuncionNovedad de la tabla CONCEPTO_TCL</param>
		/// <param name="PuedeCambiarTipo">Corresponde al campo PuedeCambiarTipo de la tabla CONCEPTO_TCL</param>
		/// <param name="Ajustable">Corresponde al campo Ajustable de la tabla CONCEPTO_TCL</param>
		/// <param name="Provisionable">Corresponde al campo Provisionable de la tabla CONCEPTO_TCL</param>
		/// <param name="EsNovedadProporcional">Corresponde al campo EsNovedadProporcional de la tabla CONCEPTO_TCL</param>
		/// <param name="EsMultiNovedad">Corresponde al campo EsMultiNovedad de la tabla CONCEPTO_TCL</param>
		/// <param name="MetodoRedondeo">Corresponde al campo MetodoRedondeo de la tabla CONCEPTO_TCL</param>
		/// <param name="DecimalEsRedondeo">Corresponde al campo DecimalEsRedondeo de la tabla CONCEPTO_TCL</param>
		/// <param name="EsBeneficio">Corresponde al campo EsBeneficio de la tabla CONCEPTO_TCL</param>
		/// <param name="DescuentoLibranzaTipo">Corresponde al campo DescuentoLibranzaTipo de la tabla CONCEPTO_TCL</param>
		/// <param name="Intervenido">Corresponde al campo Intervenido de la tabla CONCEPTO_TCL</param>
		/// <param name="CodTerceroIntervencion">Corresponde al campo CodTerceroIntervencion de la tabla CONCEPTO_TCL</param>
		/// <param name="CodigoProceso">Corresponde al campo CodigoProceso de la tabla CONCEPTO_TCL</param>
		/// <param name="EsPrestacionGALBEDEX">Corresponde al campo EsPrestacionGALBEDEX de la tabla CONCEPTO_TCL</param>
		/// <param name="EsSalarial">Corresponde al campo EsSalarial de la tabla CONCEPTO_TCL</param>
		public void Actualizar(string CodConcepto, string Concepto, string TipoConcepto, decimal PrioridadDescuento, string EsNovedad, string EsGravable, string EsDeducibleRetencion, string Activo, object TipoTercero, object CodTercero, object CodFondoTipo, object CodConceptoBase, object ObsConcepto, object CodUnidadNovedad, object CodReglaValidacion, object CodDominio, object FuncionNovedad, string PuedeCambiarTipo, string Ajustable, string Provisionable, string EsNovedadProporcional, string EsMultiNovedad, decimal MetodoRedondeo, decimal DecimalEsRedondeo, string EsBeneficio, string DescuentoLibranzaTipo, object Intervenido, object CodTerceroIntervencion, object CodigoProceso, string EsPrestacionGALBEDEX = "N", string EsSalarial = "N")
		{
            string jsonAnterior = "";

			Motor.Seguridad.Permiso("Concepto","U");
			Motor.ValorParam(dcUpd, "CodConcepto", CodConcepto);
			Motor.ValorParam(dcUpd, "Concepto", Concepto);
			Motor.ValorParam(dcUpd, "TipoConcepto", TipoConcepto);
			Motor.ValorParam(dcUpd, "PrioridadDescuento", PrioridadDescuento);
			Motor.ValorParam(dcUpd, "EsNovedad", EsNovedad);
			Motor.ValorParam(dcUpd, "EsGravable", EsGravable);
			Motor.ValorParam(dcUpd, "EsDeducibleRetencion", EsDeducibleRetencion);
			Motor.ValorParam(dcUpd, "Activo", Activo);
			Motor.ValorParam(dcUpd, "TipoTercero", TipoTercero);
			Motor.ValorParam(dcUpd, "CodTercero", CodTercero);
			Motor.ValorParam(dcUpd, "CodFondoTipo", CodFondoTipo);
			Motor.ValorParam(dcUpd, "CodConceptoBase", CodConceptoBase);
			Motor.ValorParam(dcUpd, "ObsConcepto", ObsConcepto);
			Motor.ValorParam(dcUpd, "CodUnidadNovedad", CodUnidadNovedad);
			Motor.ValorParam(dcUpd, "CodReglaValidacion", CodReglaValidacion);
			Motor.ValorParam(dcUpd, "CodDominio", CodDominio);
			Motor.ValorParam(dcUpd, "FuncionNovedad", FuncionNovedad);
			Motor.ValorParam(dcUpd, "PuedeCambiarTipo", PuedeCambiarTipo);
			Motor.ValorParam(dcUpd, "Ajustable", Ajustable);
			Motor.ValorParam(dcUpd, "Provisionable", Provisionable);
			Motor.ValorParam(dcUpd, "EsNovedadProporcional", EsNovedadProporcional);
			Motor.ValorParam(dcUpd, "EsMultiNovedad", EsMultiNovedad);
			Motor.ValorParam(dcUpd, "MetodoRedondeo", MetodoRedondeo);
			Motor.ValorParam(dcUpd, "DecimalEsRedondeo", DecimalEsRedondeo);
			Motor.ValorParam(dcUpd, "EsBeneficio", EsBeneficio);
			Motor.ValorParam(dcUpd, "DescuentoLibranzaTipo", DescuentoLibranzaTipo);
			Motor.ValorParam(dcUpd, "Intervenido", Intervenido);
			Motor.ValorParam(dcUpd, "CodTerceroIntervencion", CodTerceroIntervencion);
			Motor.ValorParam(dcUpd, "CodigoProceso", CodigoProceso);
			Motor.ValorParam(dcUpd, "EsPrestacionGALBEDEX", EsPrestacionGALBEDEX);
			Motor.ValorParam(dcUpd, "EsSalarial", EsSalarial);

            // The before-image must be captured ahead of EjecutarNoQuery. Once the update runs,
            // this read would return the new values and the audit record would lose the previous
            // state.
            Seleccionar(CodConcepto, true);
            jsonAnterior = Motor.Auditoria.SerializarJson(dsConcepto.Tables["Concepto_TCL"]);

			Motor.EjecutarNoQuery(dcUpd);

			// A second read gives the after-image. The trail then receives the new row as current
			// and the earlier snapshot as previous.
			Seleccionar(CodConcepto, true);
			string json = Motor.Auditoria.SerializarJson(dsConcepto.Tables["Concepto_TCL"]);
			Motor.Auditoria.Pista("CL", "Concepto", "U", json, jsonAnterior);
		}

		/// <summary>
		/// Método que selecciona un registro de la base de datos
		/// </summary>
		/// <param name="CodConcepto">Corresponde al campo CodConcepto de la tabla CONCEPTO_TCL</param>
		public void Seleccionar(string CodConcepto)
		{
			// Unlike the two-argument overload, this public read is permission-checked and writes
			// an "S" audit record with the loaded row.
			Motor.Seguridad.Permiso("Concepto","S");
			Motor.ValorParam(dcSel, "CodConcepto", CodConcepto);
			Motor.CargarDatos(dsConcepto, daDatos, "Concepto_TCL");
			string json = Motor.Auditoria.SerializarJson(dsConcepto.Tables["Concepto_TCL"]);
			Motor.Auditoria.Pista("CL", "Concepto", "S", json);
		}
		public void Seleccionar(string CodConcepto, bool auditoriaConsulta)
		{
			// Outside MySql the row is always reloaded. On MySql it is reloaded only when no
			// transaction is active, so inside one the table keeps its prior contents. No
			// permission check or read audit is done here, which is why the write methods use this
			// overload internally.
			if (Motor.Certificado.ProveedorBD != EnumProveedorBD.MySql
                || (Motor.Certificado.ProveedorBD == EnumProveedorBD.MySql && !Motor.TransaccionActiva))
			{
				Motor.ValorParam(dcSel, "CodConcepto", CodConcepto);
				Motor.CargarDatos(dsConcepto, daDatos, "Concepto_TCL");
			}
		}

		/// <summary>
		/// Método que elimina un registro en la base de datos
		/// </summary>
		/// <param name="CodConcepto">Corresponde al campo CodConcepto de la tabla CONCEPTO_TCL</param>
		public void Borrar(string CodConcepto)
		{
			Motor.Seguridad.Permiso("Concepto","D");
			Motor.ValorParam(dcDel, "CodConcepto", CodConcepto);
			// The row is read and serialized before the delete because afterwards there is nothing
			// left to read. The trail records an empty current value and the deleted row as
			// previous.
			Seleccionar(CodConcepto, true);
			string json = Motor.Auditoria.SerializarJson(dsConcepto.Tables["Concepto_TCL"]);
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista("CL", "Concepto", "D", "", json);
		}

		public IDbCommand CargarFiltro(object CodConcepto,object Concepto,object TipoConcepto)
		{
			IDbCommand dcSelFiltro = Motor.CrearCommand(cnBD);
			{
				if (CodConcepto.ToString() != "")
				{
					dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND CODCONCEPTO = " + Motor.CrearParam(dcSelFiltro, "CODCONCEPTO", CodConcepto.ToString());
				}
				if (Concepto.ToString() != "")
				{
					// The name filter is built by DividirParaLike from the text, not by a bound
					// parameter like the other two conditions.
					dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND " + Motor.Sql.DividirParaLike(Concepto.ToString(), "CONCEPTO");
				}
				if (TipoConcepto.ToString() != "(todo)")
				{
					dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND TIPOCONCEPTO = " + Motor.CrearParam(dcSelFiltro, "TIPOCONCEPTO", TipoConcepto.ToString());
				}
				return dcSelFiltro;
			}
		}

		/// <summary>
		/// Returns the Ajustable column cast to string. A value of another type would make the cast
		/// throw InvalidCastException.
		/// </summary>
		public string EsAjustable(string CodConcepto)
		{
			using (IDbCommand dcCpto = Motor.CrearCommand(cnBD))
			{
				dcCpto.CommandText = "Select Ajustable From Concepto_TCL Where CodConcepto = " + Motor.CrearParam(dcCpto, "CodConcepto");
				Motor.ValorParam(dcCpto, "CodConcepto", CodConcepto);
				string xCpto = (string)Motor.LeerEscalar(dcCpto, "");
				return xCpto;
			}
		}

		/// <summary>
		/// Same rules as EsAjustable, applied to the Provisionable column.
		/// </summary>
		public string EsProvisionable(string CodConcepto)
		{
			using (IDbCommand dcCpto = Motor.CrearCommand(cnBD))
			{
				dcCpto.CommandText = "Select Provisionable From Concepto_TCL Where CodConcepto = " + Motor.CrearParam(dcCpto, "CodConcepto");
				Motor.ValorParam(dcCpto, "CodConcepto", CodConcepto);
				string xCpto = (string)Motor.LeerEscalar(dcCpto, "");
				return xCpto;
			}
		}

		/// <summary>
		/// Lists active concepts of one formula group, excluding the given concept, whose formula
		/// Prioridad is strictly below the given value, sorted by name. For example, Prioridad 5
		/// lists entries with priority 1 to 4.
		/// </summary>
		public void CargarConceptos(decimal CodFormulaGrupo, string CodConcepto, decimal Prioridad)
		{
			// The command is stored in both the local and the field, and it is disposed in the
			// finally block.
			IDbCommand dcSelConcepto = this.dcSelConcepto = Motor.CrearCommand(cnBD);

			try
			{
				// A new dataset replaces the previous one on every call, so DataSourceConcepto
				// reflects only the last call. It is null until this method has run once.
				dsConceptos = new ConceptoFltDs();
				daConcepto = Motor.CrearDataAdapter(dcSelConcepto);

				dcSelConcepto.CommandText = "Select "
					+ "  C.CodConcepto, "
					+ "  Concepto "
					+ "  From "
					+ "  Concepto_TCL C, "
					+ "  Formula_TCL F "
					+ "  Where "
					+ "  C.CodConcepto = F.CodConcepto "
					+ "  And Activo = 'S' "
					+ "  And CodFormulaGrupo = " + CodFormulaGrupo.ToString()
					+ " And C.CodConcepto <> " + Motor.CrearParam(dcSelConcepto, "CodConcepto")
					+ " And Prioridad < " + Prioridad.ToString() + " Order by Concepto Asc ";
				Motor.ValorParam(dcSelConcepto, "CodConcepto", CodConcepto);
				
				Motor.CargarDatos(dsConceptos, daConcepto, "Concepto");
			}
			finally
			{
				if (dcSelConcepto != null) dcSelConcepto.Dispose();
			}
		}

		/// <summary>
		/// Returns the TipoConcepto column cast to string, following the same rules as EsAjustable.
		/// </summary>
		public string TipoConcepto(string CodConcepto)
		{
			using (IDbCommand dcCpto = Motor.CrearCommand(cnBD))
			{
				dcCpto.CommandText = "Select TipoConcepto From Concepto_TCL Where CodConcepto = " + Motor.CrearParam(dcCpto, "CodConcepto");
				Motor.ValorParam(dcCpto, "CodConcepto", CodConcepto);
				string xCpto = (string)Motor.LeerEscalar(dcCpto, "");
				return xCpto;
			}
		}

		/// <summary>
		/// Returns the DESCUENTOLIBRANZATIPO column cast to string, following the same rules as
		/// EsAjustable.
		/// </summary>
		public string DescuentoLibranzaTipo(string CodConcepto)
		{
			using (IDbCommand dcCpto = Motor.CrearCommand(cnBD))
			{
				dcCpto.CommandText = "Select DESCUENTOLIBRANZATIPO From Concepto_TCL Where CodConcepto = " + Motor.CrearParam(dcCpto, "CodConcepto");
				Motor.ValorParam(dcCpto, "CodConcepto", CodConcepto);
				string xCpto = (string)Motor.LeerEscalar(dcCpto, "");
				return xCpto;
			}
		}

		/// <summary>
		/// dsFiltro is public and is never filled in this class, so this property depends on it
		/// having been set elsewhere.
		/// </summary>
		public DataTable DataSourceFiltro
		{
			get { return this.dsFiltro.Tables["Filtro"]; }
		}

		public DataTable DataSourceConcepto
		{
			get { return this.dsConceptos.Tables["Concepto"]; }
		}

		/// <summary>
		/// Returns the table filled by the last Seleccionar call. It is also the table serialized
		/// for the audit trail.
		/// </summary>
		public DataTable DataSource
		{
			get { return this.dsConcepto.Tables["Concepto_TCL"]; }
		}

        /// <summary>
        /// Counts the periodic entries for this concept flagged INTERVENIDO='S'. A result of 0
        /// means none are flagged. The count is parsed from its string form into a decimal.
        /// </summary>
        public decimal ExisteNovedadIntervenida(string CodConcepto)
        {

            using (IDbCommand dcNovPeriodica = Motor.CrearCommand(cnBD))
            {
                dcNovPeriodica.CommandText = "SELECT COUNT(CODCONCEPTO) FROM NOVPERIODICA_TCL WHERE CODCONCEPTO=" + Motor.CrearParam(dcNovPeriodica, "CodConcepto") + " AND INTERVENIDO='S'";
                Motor.ValorParam(dcNovPeriodica, "CodConcepto", CodConcepto);
                return decimal.Parse(Motor.LeerEscalar(dcNovPeriodica, 0).ToString());
            }

        }

        /// <summary>
        /// Returns the concept's CODTERCERO as text through ToString, so the caller receives a
        /// string even when the column is numeric.
        /// </summary>
        public string CargarTerceroConcepto(string CodConcepto)
        {
            using (IDbCommand dcCMDCpto = Motor.CrearCommand(cnBD))
            {
                dcCMDCpto.CommandText = "SELECT CODTERCERO FROM CONCEPTO_TCL WHERE CODCONCEPTO=" + Motor.CrearParam(dcCMDCpto, "CodConcepto");
                Motor.ValorParam(dcCMDCpto, "CodConcepto", CodConcepto);
                return Motor.LeerEscalar(dcCMDCpto, "").ToString();
            }
        }

        /// <summary>
        /// Returns the NIT of the given third party as text.
        /// </summary>
        public string CargarNitTercero(string CodTercero)
        {
            using (IDbCommand dcCMDTer = Motor.CrearCommand(cnBD))
            {
                dcCMDTer.CommandText = "SELECT NIT FROM TERCEROS_TCL WHERE CODTERCERO=" + Motor.CrearParam(dcCMDTer, "CodTercero");
                Motor.ValorParam(dcCMDTer, "CodTercero", CodTercero);
                return Motor.LeerEscalar(dcCMDTer, "").ToString();
            }
        }

        /// <summary>
        /// int.Parse throws FormatException when the value read is not an integer string, for
        /// example when it comes back empty.
        /// </summary>
        public int CargarDVTercero(string CodTercero)
        {
            using (IDbCommand dcCMDTer = Motor.CrearCommand(cnBD))
            {
                dcCMDTer.CommandText = "SELECT DV FROM TERCEROS_TCL WHERE CODTERCERO=" + Motor.CrearParam(dcCMDTer, "CodTercero");
                Motor.ValorParam(dcCMDTer, "CodTercero", CodTercero);
                return int.Parse(Motor.LeerEscalar(dcCMDTer, 0).ToString());
            }
        }

        /// <summary>
        /// Only entries in ESTADO 'R' are touched; entries in any other state keep their flag,
        /// process code and intervention third party. The parameters are bound by name, so
        /// ValorParam order need not follow the order in the text.
        /// </summary>
        public void ActualizarNovedadesIntervenidas(string CodConcepto, string Valor, object CodigoProceso, object CodTerceroIntervencion)
        {
            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                cm.CommandText = "UPDATE NOVPERIODICA_TCL SET INTERVENIDO=" + Motor.CrearParam(cm, "Valor") +
                                    ", CodigoProceso=" + Motor.CrearParam(cm, "CodigoProceso") + 
                                    ", CodTerceroIntervencion=" + Motor.CrearParam(cm, "CodTerceroIntervencion") + 
                                    " WHERE CODCONCEPTO=" + Motor.CrearParam(cm, "CodConcepto") +
                                    " AND ESTADO='R'";
                Motor.ValorParam(cm, "CodConcepto", CodConcepto);
                Motor.ValorParam(cm, "Valor", Valor);
                Motor.ValorParam(cm, "CodigoProceso", CodigoProceso);
                Motor.ValorParam(cm, "CodTerceroIntervencion", CodTerceroIntervencion);
                Motor.EjecutarNoQuery(cm);
            }
        }

    }
}
