using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PP.BD;

namespace EvbeLio.CL.BD
{
	public class VacacionesTomadas2BD : BaseBD
	{

private IDbCommand dcIns;
private IDbCommand dcUpd;
private IDbCommand dcUpdEsp;
private IDbCommand dcDelDet;
private IDbCommand dcDel;
private IDbCommand dcSel;
		private IDbCommand dcInsDet;
		IDbConnection cnBD;
		IDbDataAdapter daDatos;
        IDbCommand dcVacacionesDerecho;
		private VacacionesTomadas2Ds dsVacacionesTomadas2;


		#region VacacionesTomadas2_ObteNumDe

		public const string VACDI = "VACDI";
		public const string VACED = "VACED";
		public const string VACEX = "VACEX";
        public const string VACNS = "VACNS";
		public const string VTDP = "VTDP";
		public const string VNPC = "VNPC";
		public const string VNPD = "VNPD";
		public const string VNPT = "VNPT";
        public const string VACFT = "VACFT";
        public const string VACFD = "VACFD";
        public const string VACLD = "VACLD";
        public const string VAPLD = "VAPLD";
        public const string VAXLD = "VAXLD";
        public const string VAFLD = "VAFLD";

        public const string VAANS = "VAANS";
        public const string VAADI = "VAADI";
        public const string VAINDI = "VAINDI";
        public const string VAINS = "VAINS";

        public const string VAINLD = "VAINLD";
		#endregion
		#region Constructor y destructor

		public VacacionesTomadas2BD(Motor MotorBD)
			: base(MotorBD)
		{
			dsVacacionesTomadas2 = new VacacionesTomadas2Ds();

			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcInsDet = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcUpdEsp = Motor.CrearCommand(cnBD);
			dcDelDet = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
            dcVacacionesDerecho = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);

			dcIns.CommandText = "Insert into VacacionesTomadas_TCL(NumVinculacion,Proceso,Estado,FechaLiquidacion,FechaIni,FechaFin,FechaRetorno,Tipo,CodActoAdministrativo,ActoAdministrativoFecha,ActoAdministrativoNumero,FechaCreacion,FechaModificacion,Usuario,Desligar,Observaciones) values("+
 Motor.CrearParam(dcIns,"NumVinculacion")+","+
 Motor.CrearParam(dcIns,"Proceso")+","+
 Motor.CrearParam(dcIns,"Estado")+","+
 Motor.CrearParam(dcIns,"FechaLiquidacion")+","+
 Motor.CrearParam(dcIns,"FechaIni")+","+
 Motor.CrearParam(dcIns,"FechaFin")+","+
 Motor.CrearParam(dcIns,"FechaRetorno")+","+
 Motor.CrearParam(dcIns,"Tipo")+","+
 Motor.CrearParam(dcIns,"CodActoAdministrativo")+","+
 Motor.CrearParam(dcIns,"ActoAdministrativoFecha")+","+
 Motor.CrearParam(dcIns,"ActoAdministrativoNumero")+","+
 Motor.CrearParam(dcIns,"FechaCreacion")+","+
 Motor.CrearParam(dcIns,"FechaModificacion")+","+
 Motor.CrearParam(dcIns,"Usuario")+","+
 Motor.CrearParam(dcIns,"Desligar")+","+
    Motor.CrearParam(dcIns, "Observaciones") + ")";

			dcInsDet.CommandText = "Insert into VacacionesTomadasDet_TCL(NumVinculacion, Proceso, Periodo, TipoDisfrute, FechaIni, FechaFin, Dias) values("+
 Motor.CrearParam(dcInsDet,"NumVinculacion")+","+
 Motor.CrearParam(dcInsDet,"Proceso")+","+
 Motor.CrearParam(dcInsDet,"Periodo")+","+
 Motor.CrearParam(dcInsDet,"TipoDisfrute")+","+
 Motor.CrearParam(dcInsDet,"FechaIni",DbType.Date)+","+
 Motor.CrearParam(dcInsDet,"FechaFin",DbType.Date)+","+
 Motor.CrearParam(dcInsDet,"Dias")+")";

			dcUpd.CommandText = "Update VacacionesTomadas_TCL set  " +
 " Estado="+ Motor.CrearParam(dcUpd,"Estado")+
 ", FechaLiquidacion="+ Motor.CrearParam(dcUpd,"FechaLiquidacion")+
 ", FechaIni="+ Motor.CrearParam(dcUpd,"FechaIni")+
 ", FechaFin="+ Motor.CrearParam(dcUpd,"FechaFin")+
 ", FechaRetorno="+ Motor.CrearParam(dcUpd,"FechaRetorno")+
 ", Tipo="+ Motor.CrearParam(dcUpd,"Tipo")+
 ", CodActoAdministrativo="+ Motor.CrearParam(dcUpd,"CodActoAdministrativo")+
 ", ActoAdministrativoFecha="+ Motor.CrearParam(dcUpd,"ActoAdministrativoFecha")+
 ", ActoAdministrativoNumero="+ Motor.CrearParam(dcUpd,"ActoAdministrativoNumero")+
 ", FechaModificacion="+ Motor.CrearParam(dcUpd,"FechaModificacion")+
 " where " +
 " NumVinculacion="+ Motor.CrearParam(dcUpd,"NumVinculacion")+
 " And Proceso="+ Motor.CrearParam(dcUpd,"Proceso");

			dcUpdEsp.CommandText = "Update VacacionesTomadas_TCL set  " +
 " CodActoAdministrativo="+ Motor.CrearParam(dcUpdEsp,"CodActoAdministrativo")+
 ", ActoAdministrativoFecha="+ Motor.CrearParam(dcUpdEsp,"ActoAdministrativoFecha")+
 ", ActoAdministrativoNumero="+ Motor.CrearParam(dcUpdEsp,"ActoAdministrativoNumero")+
 ", FechaModificacion="+ Motor.CrearParam(dcUpdEsp,"FechaModificacion")+
 " where " +
 " NumVinculacion="+ Motor.CrearParam(dcUpdEsp,"NumVinculacion")+
 " And Proceso="+ Motor.CrearParam(dcUpdEsp,"Proceso");

			dcDelDet.CommandText = "Delete from VacacionesTomadasDet_TCL  Where " +
 " NumVinculacion="+ Motor.CrearParam(dcDelDet,"NumVinculacion")+
 " And Proceso="+ Motor.CrearParam(dcDelDet,"Proceso");

			dcDel.CommandText = "Delete from VacacionesTomadas_TCL  Where " +
 " NumVinculacion="+ Motor.CrearParam(dcDel,"NumVinculacion")+
 " And Proceso="+ Motor.CrearParam(dcDel,"Proceso");

			dcSel.CommandText = "Select NumVinculacion,Proceso,Estado,FechaLiquidacion,FechaIni,FechaFin,FechaRetorno,Tipo,CodActoAdministrativo,ActoAdministrativoFecha,ActoAdministrativoNumero from VacacionesTomadas_TCL  where " +
 " NumVinculacion="+ Motor.CrearParam(dcSel,"NumVinculacion")+
 " And Proceso="+ Motor.CrearParam(dcSel,"Proceso");

		}
		protected override void Dispose(bool disposing)
		{
			if (disposing){
				cnBD.Dispose();
				dsVacacionesTomadas2.Dispose();
				dcIns.Dispose();
				dcInsDet.Dispose();
				dcUpd.Dispose();
				dcUpdEsp.Dispose();
				dcDelDet.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
                dcVacacionesDerecho.Dispose();
			}
			cnBD = null;
			dsVacacionesTomadas2 = null;
			dcIns = null;
			dcInsDet = null;
			dcUpd = null;
			dcUpdEsp = null;
			dcDelDet = null;
			dcDel = null;
            dcSel = null;
            dcVacacionesDerecho = null;

			base.Dispose(disposing);
		}

		#endregion

		#region Metodos publicos

		public void Insertar(decimal NumVinculacion, decimal Proceso, string Estado, DateTime FechaLiquidacion, DateTime FechaIni, DateTime FechaFin, DateTime FechaRetorno, string Tipo, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, DateTime FechaCreacion, object FechaModificacion, object Usuario, object oDesligar, object oObservaciones = null)
		{
            string Entidad = " NumVinculacion=" + NumVinculacion.ToString() + " Proceso=" + Proceso.ToString() + " Estado=" + Estado.ToString() + " FechaLiquidacion=" + FechaLiquidacion.ToString() + " FechaIni=" + FechaIni.ToString() + " FechaFin=" + FechaFin.ToString() + " FechaRetorno=" + FechaRetorno.ToString() + " Tipo=" + Tipo.ToString() + " CodActoAdministrativo=" + CodActoAdministrativo.ToString() + " ActoAdministrativoFecha=" + ActoAdministrativoFecha.ToString() + " ActoAdministrativoNumero=" + ActoAdministrativoNumero.ToString();
#if !Personas
	Motor.Seguridad.Permiso("VacacionesTomadas", "I");
#endif
            Motor.ValorParam(dcIns, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcIns, "Proceso", Proceso);
            Motor.ValorParam(dcIns, "Estado", Estado);
            Motor.ValorParam(dcIns, "FechaLiquidacion", FechaLiquidacion);
            Motor.ValorParam(dcIns, "FechaIni", FechaIni);
            Motor.ValorParam(dcIns, "FechaFin", FechaFin);
            Motor.ValorParam(dcIns, "FechaRetorno", FechaRetorno);
            Motor.ValorParam(dcIns, "Tipo", Tipo);
            Motor.ValorParam(dcIns, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcIns, "ActoAdministrativoFecha", ActoAdministrativoFecha);
            Motor.ValorParam(dcIns, "ActoAdministrativoNumero", ActoAdministrativoNumero);
            Motor.ValorParam(dcIns, "FechaCreacion", FechaCreacion);
            Motor.ValorParam(dcIns, "FechaModificacion", FechaModificacion);
            Motor.ValorParam(dcIns, "Usuario", Usuario);
            Motor.ValorParam(dcIns, "Desligar", oDesligar);
            Motor.ValorParam(dcIns, "Observaciones", oObservaciones);
			Motor.EjecutarNoQuery(dcIns);

#if !Personas
	Motor.Auditoria.Pista(NumVinculacion,"CL","VacacionesTomadas","I", Entidad);
#endif
		}

		public void InsertarDet(decimal NumVinculacion, decimal Proceso, decimal Periodo, string TipoDisfrute, DateTime FechaIni, DateTime FechaFin, decimal Dias)
		{
			string Entidad=" NumVinculacion="+NumVinculacion.ToString()+" Proceso="+Proceso.ToString()+" TipoDisfrute="+TipoDisfrute.ToString()+" FechaIni="+FechaIni.ToString()+" FechaFin="+FechaFin.ToString()+" Dias="+Dias.ToString();
			#if !Personas
			Motor.Seguridad.Permiso("VacacionesTomadas","I");
			#endif
			Motor.ValorParam(dcInsDet,"NumVinculacion",NumVinculacion);
			Motor.ValorParam(dcInsDet,"Proceso",Proceso);
			Motor.ValorParam(dcInsDet,"Periodo",Periodo);
			Motor.ValorParam(dcInsDet,"TipoDisfrute",TipoDisfrute);
			Motor.ValorParam(dcInsDet,"FechaIni",FechaIni);
			Motor.ValorParam(dcInsDet,"FechaFin",FechaFin);
			Motor.ValorParam(dcInsDet,"Dias",Dias);

			Motor.EjecutarNoQuery(dcInsDet);

#if !Personas
		Motor.Auditoria.Pista(NumVinculacion,"CL","VacacionesTomadasDet","I", Entidad);
#endif
		}

		public void Actualizar(decimal NumVinculacion, decimal Proceso, string Estado, DateTime FechaLiquidacion, DateTime FechaIni, DateTime FechaFin, DateTime FechaRetorno, string Tipo, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, object FechaCreacion, DateTime FechaModificacion, object Usuario)
		{
            string Entidad = " NumVinculacion=" + NumVinculacion.ToString() + " Proceso=" + Proceso.ToString() + " Estado=" + Estado.ToString() + " FechaLiquidacion=" + FechaLiquidacion.ToString() + " FechaIni=" + FechaIni.ToString() + " FechaFin=" + FechaFin.ToString() + " FechaRetorno=" + FechaRetorno.ToString() + " Tipo=" + Tipo.ToString() + " CodActoAdministrativo=" + CodActoAdministrativo.ToString() + " ActoAdministrativoFecha=" + ActoAdministrativoFecha.ToString() + " ActoAdministrativoNumero=" + ActoAdministrativoNumero.ToString();
#if !Personas
	Motor.Seguridad.Permiso("VacacionesTomadas", "U");
#endif
            Motor.ValorParam(dcUpd, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcUpd, "Proceso", Proceso);
            Motor.ValorParam(dcUpd, "Estado", Estado);
            Motor.ValorParam(dcUpd, "FechaLiquidacion", FechaLiquidacion);
            Motor.ValorParam(dcUpd, "FechaIni", FechaIni);
            Motor.ValorParam(dcUpd, "FechaFin", FechaFin);
            Motor.ValorParam(dcUpd, "FechaRetorno", FechaRetorno);
            Motor.ValorParam(dcUpd, "Tipo", Tipo);
            Motor.ValorParam(dcUpd, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcUpd, "ActoAdministrativoFecha", ActoAdministrativoFecha);
            Motor.ValorParam(dcUpd, "ActoAdministrativoNumero", ActoAdministrativoNumero);
            Motor.ValorParam(dcUpd, "FechaCreacion", FechaCreacion);
            Motor.ValorParam(dcUpd, "FechaModificacion", FechaModificacion);
            Motor.ValorParam(dcUpd, "Usuario", Usuario);
			Motor.EjecutarNoQuery(dcUpd);

#if !Personas
	Motor.Auditoria.Pista(NumVinculacion,"CL","VacacionesTomadas","U",Entidad);
#endif
		}

        public void ActualizarObservacion(decimal NumVinculacion, decimal Proceso, object observaciones = null)
        {
            using (IDbCommand dcUpdO = Motor.CrearCommand(cnBD))
            {
                string Entidad = " NumVinculacion=" + NumVinculacion.ToString() + " Proceso=" + Proceso.ToString() + " Observaciones=" + Convert.ToString(observaciones);
                dcUpdO.CommandText = "Update VacacionesTomadas_TCL set  " +
                 " Observaciones =" + Motor.CrearParam(dcUpdO, "Observaciones") +
                 " where " +
                 " NumVinculacion =" + Motor.CrearParam(dcUpdO, "NumVinculacion") +
                  " And Proceso =" + Motor.CrearParam(dcUpdO, "Proceso");
#if !Personas
	Motor.Seguridad.Permiso("VacacionesTomadas", "U");
#endif
                Motor.ValorParam(dcUpdO, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(dcUpdO, "Proceso", Proceso);
                Motor.ValorParam(dcUpdO, "Observaciones", observaciones ?? DBNull.Value);
                Motor.EjecutarNoQuery(dcUpdO);

#if !Personas
	Motor.Auditoria.Pista(NumVinculacion,"CL","VacacionesTomadas","U",Entidad);
#endif //Evalua si es directo a personas
            }
        } //cierra el método ActualizarObservacion

        public void ActualizarEspecifico(decimal NumVinculacion, decimal Proceso, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero)
		{
			string Entidad=" NumVinculacion="+NumVinculacion.ToString()+" Proceso="+Proceso.ToString()+" CodActoAdministrativo="+CodActoAdministrativo.ToString()+" ActoAdministrativoFecha="+ActoAdministrativoFecha.ToString()+" ActoAdministrativoNumero="+ActoAdministrativoNumero.ToString();
#if !Personas
	Motor.Seguridad.Permiso("VacacionesTomadas", "U");
#endif
			Motor.ValorParam(dcUpdEsp,"NumVinculacion",NumVinculacion);
			Motor.ValorParam(dcUpdEsp,"Proceso",Proceso);
			Motor.ValorParam(dcUpdEsp,"CodActoAdministrativo",CodActoAdministrativo);
			Motor.ValorParam(dcUpdEsp,"ActoAdministrativoFecha",ActoAdministrativoFecha);
			Motor.ValorParam(dcUpdEsp,"ActoAdministrativoNumero",ActoAdministrativoNumero);
			Motor.ValorParam(dcUpdEsp,"FechaModificacion",DateTime.Now);

			Motor.EjecutarNoQuery(dcUpdEsp);

#if !Personas
	Motor.Auditoria.Pista(NumVinculacion,"CL","VacacionesTomadas","U",Entidad);
#endif
		}

		public void BorrarDet(decimal NumVinculacion, decimal Proceso)
		{
			#if !Personas
			Motor.Seguridad.Permiso("VacacionesTomadas","D");
			#endif
			Motor.ValorParam(dcDelDet,"NumVinculacion",NumVinculacion);
			Motor.ValorParam(dcDelDet,"Proceso",Proceso);

			Motor.EjecutarNoQuery(dcDelDet);
		}


		public void Borrar(decimal NumVinculacion, decimal Proceso)
		{
			string Entidad=" NumVinculacion="+NumVinculacion.ToString()+" Proceso="+Proceso.ToString();
			#if !Personas
			Motor.Seguridad.Permiso("VacacionesTomadas","D");
			#endif
			Motor.ValorParam(dcDel,"NumVinculacion",NumVinculacion);
			Motor.ValorParam(dcDel,"Proceso",Proceso);

			Motor.EjecutarNoQuery(dcDel);

#if !Personas
	Motor.Auditoria.Pista(NumVinculacion,"CL","VacacionesTomadas","D", Entidad);
#endif
		}

		#endregion

		#region metodos y datos
		public DataTable DataSourceVacacionesDerecho
		{
			get
			{
				return dsVacacionesTomadas2.Tables["VacacionesDerecho"];
			}
		}

		public DataTable DataSourceVacaciones
		{
			get
			{
				return dsVacacionesTomadas2.Tables["Vacaciones"];
			}
		}

        public DataTable DataSourceVacacionesNov
        {
            get
            {
                return dsVacacionesTomadas2.Tables["VacacionesNov"];
            }
        }

        public void CargarVacacionesDerecho(decimal NumVinculacion)
        {
            try
            {
                int regMax;
                int contRegs = 0;
                regMax = (int)MaxPeriodosVacaciones(NumVinculacion);

                DataSourceVacacionesDerecho.Clear();
                DataSourceVacacionesDerecho.AcceptChanges();

                using (IDbConnection cn2 = Motor.CrearConnection())
                {
                    cn2.Open();
                    using (IDbCommand dcDatos = Motor.CrearCommand(cn2))
                    {
                        dcDatos.CommandText = "SELECT vd.NumVinculacion, vd.Periodo, " +
                                                Motor.Sql.TruncNumeric(Motor.Sql.ConvNumber("vd.Dias"), 0, 1) + " Dias,  " +
                                                "vd.FechaIni, vd.FechaFin, vd.DiasTipo FROM VacacionesDerecho2_VICL vd WHERE " +
                                                 "vd.NumVinculacion = " + Motor.CrearParam(dcDatos, "NumVinculacion", NumVinculacion) +
                                                 " AND vd.Estado NOT IN ('H') AND vd.Dias >= 1 " +
                                                 " ORDER BY vd.FechaIni DESC";

                        using (IDataReader dr = Motor.CrearDataReader(dcDatos))
                        {
                            while (dr.Read() && contRegs < regMax)
                            {
                                DataRow drNew;
                                drNew = DataSourceVacacionesDerecho.NewRow();
                                drNew["NumVinculacion"] = dr.GetDecimal(0);
                                drNew["Periodo"] = dr.GetDecimal(1);
                                drNew["Dias"] = dr.GetValue(2);

                                drNew["FechaIni"] = dr.GetDateTime(3);
                                if (!dr.IsDBNull(4)) drNew["FechaFin"] = dr.GetDateTime(4);
                                drNew["DiasTipo"] = dr.GetString(5);
                                drNew["TIPODISFRUTE"] = "";
                                drNew["DIASTIEMPO"] = "";
                                drNew["DIASDINERO"] = "";

                                DataSourceVacacionesDerecho.Rows.Add(drNew);
                                contRegs++;
                            }
                            DataSourceVacacionesDerecho.DefaultView.Sort = "FechaIni";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                if (cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        public void CargarVacacionesAplazadasDerecho(decimal NumVinculacion)
        {
            using (IDbCommand dcVacaDerecho = Motor.CrearCommand(cnBD))
            {
                dcVacaDerecho.CommandText = "SELECT vd.NumVinculacion, vd.Periodo, " +
                                            "vd.Dias, vd.DiasTipo FROM VacacionesAplazadasDer_VICL vd WHERE " +
                                             "vd.NumVinculacion = " + Motor.CrearParam(dcVacaDerecho, "NumVinculacion", NumVinculacion) +
                                             " ORDER BY vd.Periodo";

                Motor.CargarDatos(DataSourceVacacionesDerecho, dcVacaDerecho, false);
            }
        }

        public DataTable CargarVacacionesDerechoXProceso(decimal NumVinculacion, decimal Proceso, decimal Periodo)
        {
             using (IDbCommand dcVacaDerechoProc = Motor.CrearCommand(cnBD))
            {
                dcVacaDerechoProc.CommandText =
                                         "SELECT " +
                                         "VC.NUMVINCULACION,"+
                                         "VC.PERIODO, " +
                                         Motor.Sql.TruncNumeric2("VC.DIASTOTALES") +" DIAS,"+
                                         "VC.VACACIONESDERECHOINI FECHAINI,"+
                                         "VC.VACACIONESDERECHOFIN FECHAFIN,"+
                                         "VC.TIPO DIASTIPO,"+
                                         "VC.TIPO TIPODISFRUTE,"+
                                         (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? "SYSDATE" : "GETDATE()") + " FECHAINITIEMPO," +
                                         (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? "SYSDATE" : "GETDATE()") + " FECHAFINTIEMPO," +
                                         (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? "SYSDATE" : "GETDATE()") + " FECHAINIDINERO," +
                                         (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? "SYSDATE" : "GETDATE()") + " FECHAFINDINERO," +
                                         Motor.Sql.TruncNumeric2("VC.DIASTIEMPO") + " DIASTIEMPO," +
                                         Motor.Sql.TruncNumeric2("VC.DIASDINERO") + " DIASDINERO" +
                                         " FROM VACACIONESTOMADAS2_VUCL VC"+
                                             " INNER JOIN VACACIONESTOMADASDET_TCL VTD ON VTD.NUMVINCULACION=VC.NUMVINCULACION AND VTD.PROCESO=VC.PROCESO AND VTD.PERIODO=VC.PERIODO"+
                                         " WHERE 1=1 AND VC.NUMVINCULACION=" +Motor.CrearParam(dcVacaDerechoProc,"NUMVINCULACION",NumVinculacion) + " AND VC.PROCESO=" + Motor.CrearParam(dcVacaDerechoProc,"PROCESO",Proceso)+" AND VC.PERIODO=" + Motor.CrearParam(dcVacaDerechoProc,"PERIODO",Periodo)+" "+
                                         " GROUP BY" +
                                         " VC.NUMVINCULACION," +
                                         " VC.PROCESO,"+
                                         " VC.PERIODO, "+
                                         " VC.VACACIONESDERECHOINI,"+
                                         " VC.VACACIONESDERECHOFIN,"+
                                         " VC.DIASTOTALES,"+
                                         " VC.DIASTIEMPO,"+
                                         " VC.DIASDINERO,"+
                                         " VC.TIPO";
                return  Motor.CargarDatos(dcVacaDerechoProc);

            }
        }

        public decimal MaxPeriodosVacaciones(decimal NumVinculacion)
        {
            using (IDbCommand dcCant = Motor.CrearCommand(cnBD))
            {
                dcCant.CommandText = "SELECT MaxPeriodos FROM Vinculacion_TPP v, " +
                                        "VacacionesMetodo_TCL vm WHERE vm.CodVacacionesMetodo = v.CodVacacionesMetodo " +
                                        "AND v.NumVinculacion = " + Motor.CrearParam(dcCant, "NumVinculacion", NumVinculacion);

                return decimal.Parse(Motor.LeerEscalar(dcCant, 0).ToString());
            }
        }

        public void CargarVacaciones(decimal Periodo, DateTime FechaIniDet, DateTime FechaFinDet,
                                    decimal Dias, string TipoDisfrute,decimal DiasHabiles)
        {
            DataRow drVacacCarga = dsVacacionesTomadas2.Vacaciones.NewRow();
            drVacacCarga["Periodo"] = Periodo;
            drVacacCarga["FechaIniDet"] = FechaIniDet;
            drVacacCarga["FechaFinDet"] = FechaFinDet;
            drVacacCarga["Dias"] = Dias;
            drVacacCarga["DiasHabiles"] = DiasHabiles;
            drVacacCarga["TipoDisfrute"] = TipoDisfrute;

            dsVacacionesTomadas2.Vacaciones.Rows.Add(drVacacCarga);
        }

        public void CargarVacacionesNov(decimal Periodo, DateTime FechaIniDet, DateTime FechaFinDet,
                                   decimal Dias, string TipoDisfrute, DateTime FechaIniDetNov, DateTime FechaFinDetNov)
        {
            DataRow drVacacCarga = dsVacacionesTomadas2.VacacionesNov.NewRow();
            drVacacCarga["Periodo"] = Periodo;
            drVacacCarga["FechaIniDet"] = FechaIniDet;
            drVacacCarga["FechaFinDet"] = FechaFinDet;
            drVacacCarga["Dias"] = Dias;
            drVacacCarga["TipoDisfrute"] = TipoDisfrute;

            drVacacCarga["FechaIniDetNov"] = FechaIniDetNov;
            drVacacCarga["FechaFinDetNov"] = FechaFinDetNov;


            dsVacacionesTomadas2.VacacionesNov.Rows.Add(drVacacCarga);
        }

        public bool EsVinculacionActiva(decimal NumVinculacion)
        {
            using (IDbCommand dcVinc = Motor.CrearCommand(cnBD))
            {
                dcVinc.CommandText = "SELECT 'true' FROM Vinculacion_TPP WHERE NumVinculacion = "
                                            + Motor.CrearParam(dcVinc, "NumVinculacion", NumVinculacion)
                                            + " AND CodVinculacionEstado = 1";
                //Estado = Activo

                return bool.Parse(Motor.LeerEscalar(dcVinc, "false").ToString());
            }
        }

        public int ObtenerCodCalendario(decimal NumVinculacion)
        {
            using (IDbCommand dcCalendario = Motor.CrearCommand(cnBD))
            {
                dcCalendario.CommandText = "SELECT CodCalendario FROM Vinculacion_TPP WHERE NumVinculacion = "
                                            + Motor.CrearParam(dcCalendario, "NumVinculacion", NumVinculacion);

                return int.Parse(Motor.LeerEscalar(dcCalendario, 0).ToString());
            }
        }

        public bool EsFechaVacacionesValida(DateTime Fecha, decimal CodFrecuencia)
        {
            using (IDbCommand dcFecha = Motor.CrearCommand(cnBD))
            {
                dcFecha.CommandText = "SELECT 'true' FROM Frecuencia_TCL WHERE CodFrecuencia = "
                                        + Motor.CrearParam(dcFecha, "CodFrecuencia", CodFrecuencia)
                                        + " AND FechaIni <= " + Motor.CrearParam(dcFecha, "Fecha", DbType.DateTime);
                Motor.ValorParam(dcFecha, "Fecha", Fecha);

                return bool.Parse(Motor.LeerEscalar(dcFecha, "false").ToString());
            }
        }

        public bool EsFechaEnFrecuencia(DateTime Fecha, decimal CodFrecuencia)
        {
            using (IDbCommand dcFrecuenciaFecha = Motor.CrearCommand(cnBD))
            {
                dcFrecuenciaFecha.CommandText = "SELECT 'true' FROM Frecuencia_TCL WHERE CodFrecuencia = "
                                                    + Motor.CrearParam(dcFrecuenciaFecha, "CodFrecuencia", CodFrecuencia)
                                                    + " AND " + Motor.CrearParam(dcFrecuenciaFecha, "Fecha", DbType.DateTime)
                                                    + " BETWEEN FechaIni AND FechaFin";
                Motor.ValorParam(dcFrecuenciaFecha, "Fecha", Fecha);

                return bool.Parse(Motor.LeerEscalar(dcFrecuenciaFecha, "false").ToString());
            }
        }

        public bool EsVinculacionDetValida(decimal NumVinculacion, DateTime FechaIni,
                                            DateTime FechaFin, decimal NovedadTipo)
        {
            using (IDbCommand dcVincDetVal = Motor.CrearCommand(cnBD))
            {
                dcVincDetVal.CommandText = "SELECT 'false' FROM Vinculacion_TPP v " +
                                            "WHERE v.NumVinculacion = " + Motor.CrearParam(dcVincDetVal, "NumVinculacion", NumVinculacion) +
                                            " AND EXISTS (" +
                                            "  SELECT 'X'" +
                                            "  FROM VinculacionDet_TPP vd,VinculacionNovedad_TPP vn" +
                                            "  WHERE " +
                                            "  vd.NumVinculacion = v.NumVinculacion " +
                                            "  AND vn.CodVinculacionNovedad = vd.CodVinculacionNovedad " +
                                            "  AND vd.FechaIni <= " + Motor.CrearParam(dcVincDetVal, "FechaFin", DbType.DateTime) +
                                            "  AND (vd.FechaFin >= " + Motor.CrearParam(dcVincDetVal, "FechaIni", DbType.DateTime) +
                                            " OR vd.FechaFin IS NULL) " +
                                            " AND " + Motor.Sql.BitAnd("vn.VinculacionNovedadTipo", (int)NovedadTipo) + " = " + Motor.CrearParam(dcVincDetVal, "NovedadTipo", NovedadTipo) + " )";

                Motor.ValorParam(dcVincDetVal, "FechaIni", FechaIni);
                Motor.ValorParam(dcVincDetVal, "FechaFin", FechaFin);

                return bool.Parse(Motor.LeerEscalar(dcVincDetVal, "true").ToString());
            }
        }

        public bool TieneVacacionesEnProceso(decimal NumVinculacion, decimal CodFrecuencia)
        {
            using (IDbCommand dcVacaProc = Motor.CrearCommand(cnBD))
            {
                dcVacaProc.CommandText = "SELECT 'true' FROM VacacionesTomadas_TCL vt, Frecuencia_TCL f " +
                                        "WHERE f.CodFrecuencia = " + Motor.CrearParam(dcVacaProc, "CodFrecuencia", CodFrecuencia) +
                                        " AND vt.NumVinculacion = " + Motor.CrearParam(dcVacaProc, "NumVinculacion", NumVinculacion) +
                                        " AND vt.FechaLiquidacion BETWEEN f.FechaIni And f.FechaFin";

                return bool.Parse(Motor.LeerEscalar(dcVacaProc, "false").ToString());
            }
        }

        public bool ExistenVacaciones(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin, bool Estado = true)
        {
            using (IDbCommand dcVacaciones = Motor.CrearCommand(cnBD))
            {
                dcVacaciones.CommandText = "SELECT 'true' FROM VacacionesTomadas_TCL vt WHERE" +
                                            (Estado ? " vt.estado = 'R' AND " : "") +
                                            " vt.NumVinculacion = " + Motor.CrearParam(dcVacaciones, "NumVinculacion", NumVinculacion) +
                                            " AND vt.FechaIni <= " + Motor.CrearParam(dcVacaciones, "FechaFin", DbType.DateTime) +
                                            " And vt.FechaFin >= " + Motor.CrearParam(dcVacaciones, "FechaIni", DbType.DateTime);

                Motor.ValorParam(dcVacaciones, "FechaIni", FechaIni);
                Motor.ValorParam(dcVacaciones, "FechaFin", FechaFin);

                return bool.Parse(Motor.LeerEscalar(dcVacaciones, "false").ToString());
            }
        }

        public bool ExisteIncapacidad(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin)
        {
            using (IDbCommand dcIncapacidad = Motor.CrearCommand(cnBD))
            {
                dcIncapacidad.CommandText = "SELECT 'true' FROM NovIncapacidad_TCL WHERE NumVinculacion = " +
                                            Motor.CrearParam(dcIncapacidad, "NumVinculacion", NumVinculacion) +
                                            " AND FechaIni <= " + Motor.CrearParam(dcIncapacidad, "FechaFin", DbType.DateTime) +
                                            " AND (FechaIni + (NumeroDias-1)) >= " + Motor.CrearParam(dcIncapacidad, "FechaIni", DbType.DateTime)+ " AND ESTADO !='A'";

                Motor.ValorParam(dcIncapacidad, "FechaIni", FechaIni);
                Motor.ValorParam(dcIncapacidad, "FechaFin", FechaFin);

                bool existeIncapacidad = bool.Parse(Motor.LeerEscalar(dcIncapacidad, "false").ToString());

                if (existeIncapacidad)
                    return existeIncapacidad;
            }

            using (IDbCommand dcAusencia = Motor.CrearCommand(cnBD))
            {
                dcAusencia.CommandText = "SELECT 'true' FROM Ausencia_TSS WHERE NumVinculacion = " +
                                            Motor.CrearParam(dcAusencia, "NumVinculacion", NumVinculacion) +
                                            " AND FechaInicio <= " + Motor.CrearParam(dcAusencia, "FechaFin", DbType.DateTime) +
                                            " AND FechaFin >= " + Motor.CrearParam(dcAusencia, "FechaIni", DbType.DateTime) + " AND ESTADO !='A'";

                Motor.ValorParam(dcAusencia, "FechaIni", FechaIni);
                Motor.ValorParam(dcAusencia, "FechaFin", FechaFin);

                return bool.Parse(Motor.LeerEscalar(dcAusencia, "false").ToString());
            }
        }

        public bool ExisteIncapacidadDentroDelCorte(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin)
        {
            using (IDbCommand dcAusencia = Motor.CrearCommand(cnBD))
            {
                dcAusencia.CommandText = "SELECT 'true' FROM Ausencia_TSS WHERE NumVinculacion = " +
                                            Motor.CrearParam(dcAusencia, "NumVinculacion", NumVinculacion) +
                                            " AND ((" + Motor.Sql.SiNulo("FECHAOCURRENCIA","FechaInicio") + " > "+ Motor.CrearParam(dcAusencia, "FechaIni", DbType.DateTime) +
                                            "         AND " + Motor.Sql.SiNulo("(FECHAOCURRENCIA + (DIASCALENDARIO-1))", "FechaFin")+ " < "+ Motor.CrearParam(dcAusencia, "FechaFin", DbType.DateTime)+
                                            " )       OR ((" + Motor.Sql.SiNulo("FECHAOCURRENCIA", "FechaInicio") + " > " + Motor.NombreParam("FechaIni")+ 
                                            " AND " + Motor.Sql.SiNulo("FECHAOCURRENCIA", "FechaInicio") + " <= " + Motor.NombreParam("FechaFin") + 
                                            ")            OR (" + Motor.Sql.SiNulo("(FECHAOCURRENCIA + (DIASCALENDARIO-1))", "FechaFin") + " >= " + Motor.NombreParam("FechaIni") +
                                            " AND " + Motor.Sql.SiNulo("(FECHAOCURRENCIA + (DIASCALENDARIO-1))", "FechaFin") + " < " + Motor.NombreParam("FechaFin") + ")))"+
                                            " AND ESTADO !='A'";

                Motor.ValorParam(dcAusencia, "FechaIni", FechaIni);
                Motor.ValorParam(dcAusencia, "FechaFin", FechaFin);

                return bool.Parse(Motor.LeerEscalar(dcAusencia, "false").ToString());
            }
        }

        public bool ExisteNovSituacionLaboralQueCruza(decimal NumVinculacion, DateTime FechaIni, Object FechaFin)
        {
            string varSalud;
            varSalud = Motor.LeerConfiguracion(2011, "0").ToString();

            using (IDbConnection cn2 = Motor.CrearConnection())
            {
                using (IDbCommand dcDatos = Motor.CrearCommand(cn2))
                {
                    cn2.Open();
                    dcDatos.CommandText = " Select FechaIni, FechaFin from VinculacionDet_tpp WHERE " +
                        "Numvinculacion= " + NumVinculacion.ToString() +
                        " AND  codsituacionlaboral in ( " + varSalud + ") " +
                        "And FechaIni is not null  And TipoReg Not In (4) And Origen Not In (6) ";

                    using (IDataReader dr = dcDatos.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            DateTime FechaIniSituacion;
                            DateTime FechaFinSituacion = default(DateTime);

                            FechaIniSituacion = dr.GetDateTime(0);
                            Object ValorFechaFin = dr.GetValue(1);
                            if (!(ValorFechaFin == DBNull.Value))
                            {
                                FechaFinSituacion = dr.GetDateTime(1);
                                if (FechaIni <= FechaIniSituacion && ((DateTime)FechaFin >= FechaIniSituacion) && ((DateTime)FechaFin <= FechaFinSituacion))
                                {
                                    return true;
                                }
                                else if (FechaIni >= FechaIniSituacion && FechaIni <= FechaFinSituacion)
                                {
                                    return true;
                                }
                                else if (FechaIni <= FechaIniSituacion && ((DateTime)FechaFin >= FechaFinSituacion))
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                if (FechaIni <= FechaIniSituacion && ((DateTime)FechaFin >= FechaIniSituacion))
                                {
                                    return true;
                                }
                                else if (FechaIni >= FechaIniSituacion)
                                {
                                    return true;
                                }
                            }

                        }

                    }
                }
            }

            return false;
        }

        public bool ExisteNovSituacionLaboralQueCruza2(decimal NumVinculacion, DateTime FechaIni, Object FechaFin)
        {
            string varSalud;
            varSalud = Motor.LeerConfiguracion(2011, "0").ToString();

            using (IDbConnection cn2 = Motor.CrearConnection())
            {
                using (IDbCommand dcDatos = Motor.CrearCommand(cn2))
                {
                    cn2.Open();
                    dcDatos.CommandText = " Select Max(FechaIni), FechaFin from VinculacionDet_tpp WHERE " +
                        "Numvinculacion= " + NumVinculacion.ToString() +
                        " AND  codsituacionlaboral in ( " + varSalud + ") " +
                        "And FechaIni is not null  And TipoReg Not In (4) And Origen Not In (6) " +
                        " Group By FechaFin ";

                    using (IDataReader dr = dcDatos.ExecuteReader())
                    {
                        if (dr.Read())
                        {
                            DateTime FechaIniSituacion;
                            DateTime FechaFinSituacion = default(DateTime);

                            FechaIniSituacion = dr.GetDateTime(0);
                            Object ValorFechaFin = dr.GetValue(1);
                            if (!(ValorFechaFin == DBNull.Value))
                            {
                                FechaFinSituacion = dr.GetDateTime(1);
                                if (FechaIni <= FechaIniSituacion && ((DateTime)FechaFin >= FechaIniSituacion) && ((DateTime)FechaFin <= FechaFinSituacion))
                                {
                                    return true;
                                }
                                else if (FechaIni >= FechaIniSituacion && FechaIni <= FechaFinSituacion)
                                {
                                    return true;
                                }
                                else if (FechaIni <= FechaIniSituacion && ((DateTime)FechaFin >= FechaFinSituacion))
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                if (FechaIni <= FechaIniSituacion && ((DateTime)FechaFin >= FechaIniSituacion))
                                {
                                    return true;
                                }
                                else if (FechaIni >= FechaIniSituacion)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

		public IDbCommand CargarFiltro(string NumVinculacion, string Estado, string FechaLiquidacion, string FechaIni, string Tipo)
		{
			using (IDbCommand command = Motor.CrearCommand(cnBD))
			{
				if (NumVinculacion != "")
				{
					command.CommandText = command.CommandText + " AND  NUMVINCULACION = " +
						 Motor.CrearParam(command, "NUMVINCULACION", NumVinculacion);
				}
				if (Estado != "")
				{
					command.CommandText = command.CommandText + " AND ESTADO = " +
						Motor.CrearParam(command, "ESTADO", Estado);
				}
				if (FechaLiquidacion != "")
				{
					command.CommandText = command.CommandText + " AND FECHALIQUIDACION = " +
						Motor.Sql.Fecha(EVROLIN.HG.Comun.Fecha.ParseFecha(FechaLiquidacion).ToShortDateString());
				}
				if (FechaIni != "")
				{
					command.CommandText = command.CommandText + " AND FECHAINI = " +
						Motor.Sql.Fecha(EVROLIN.HG.Comun.Fecha.ParseFecha(FechaIni).ToShortDateString());
				}
				if (Tipo != "")
				{
					command.CommandText = command.CommandText + " AND CODTIPO = " +
						Motor.CrearParam(command, "TIPO", Tipo);
				}
				return command;
			}
		}

        public string ObtenerInCodNominas(decimal NumVinculacion, string Estado, EnumSigno Signo)
        {
            string estado;
            string nominas = "";
            int NumNom = 0;

            if (Signo == EnumSigno.Diferente) estado = " <> "; else estado = " = ";

            using (IDbConnection cn2 = Motor.CrearConnection())
            {
                using (IDbCommand cmd = Motor.CrearCommand(cn2))
                {
                    cn2.Open();
                    cmd.CommandText = "SELECT pl.CodNomina FROM LiquidacionBase_TCL lb , " +
                                     "ProcesoLiquidacion_TCL pl, ProcesoLiquidacionDet_TCL pld " +
                                     "WHERE lb.Numvinculacion = " + Motor.CrearParam(cmd, "NumVinculacion", NumVinculacion) +
                                     " AND pl.Estado " + estado + Motor.CrearParam(cmd, "Estado", Estado) +
                                     " AND pl.Estado = lb.Estado AND lb.CodNomina = pl.CodNomina " +
                                     "AND pld.CodNomina = pl.CodNomina AND pld.CodProceso = 1";
                    using (IDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            NumNom++;
                            if (NumNom > 1)
                                nominas = nominas + ",";
                            nominas = nominas + "'" + dr.GetString(0) + "'";
                        }
                    }
                }
            }
            return nominas;
        }

        public void BorrarLiquidacion(decimal NumVinculacion, string Nominas)
		{
			string Entidad = " NumVinculacion = "+NumVinculacion.ToString()+", CodNomina IN "+Nominas;
			using (IDbCommand dcDelLiqui = Motor.CrearCommand(cnBD))
			{
				dcDelLiqui.CommandText = "DELETE FROM Liquidacion_TCL WHERE Numvinculacion = " +
					Motor.CrearParam(dcDelLiqui, "NumVinculacion", NumVinculacion) + " AND CodNomina IN (" + Nominas + ") AND CodProceso = 1";

				Motor.EjecutarNoQuery(dcDelLiqui);
                #if !Personas
					Motor.Auditoria.Pista(NumVinculacion, "CL", "Liquidacion", "D", Entidad );
				#endif
            }
        }

        public decimal VinculacionDetActual(decimal NumVinculacion)
        {
            using (IDbCommand dcVincDet = Motor.CrearCommand(cnBD))
            {
                dcVincDet.CommandText = "SELECT VinculacionDet FROM VinculacionDet_TPP WHERE NumVinculacion = " +
                                            Motor.CrearParam(dcVincDet, "NumVinculacion", NumVinculacion) +
                                            " AND TipoReg = 2";

                return decimal.Parse(Motor.LeerEscalar(dcVincDet, 0).ToString());
            }
        }

        public string Estado(decimal NumVinculacion, decimal Proceso)
        {
            using (IDbCommand dcEstado = Motor.CrearCommand(cnBD))
            {
                dcEstado.CommandText = "SELECT Estado FROM VacacionesTomadas_TCL WHERE NumVinculacion = "+
                                        Motor.CrearParam(dcEstado,"NumVinculacion",NumVinculacion)+" AND Proceso = "+
                                        Motor.CrearParam(dcEstado,"Proceso",Proceso);
                return Motor.LeerEscalar(dcEstado, "").ToString();
            }
        }

        public DateTime FechaLiquidacion(decimal NumVinculacion, decimal Proceso)
        {
            using (IDbCommand dcVacaciones = Motor.CrearCommand(cnBD))
            {
                dcVacaciones.CommandText = "SELECT FechaLiquidacion FROM VacacionesTomadas_TCL WHERE NumVinculacion = " +
                                            Motor.CrearParam(dcVacaciones, "NumVinculacion", NumVinculacion) + " AND Proceso = " +
                                            Motor.CrearParam(dcVacaciones, "Proceso", Proceso);
                return DateTime.Parse(Motor.LeerEscalar(dcVacaciones, new DateTime(1900, 1, 1)).ToString());
            }
        }

        public string ModoDisfruteDinero(decimal NumVinculacion)
        {
            using (IDbCommand dcVacaciones = Motor.CrearCommand(cnBD))
            {
                dcVacaciones.CommandText = "SELECT ModoDisfruteDinero FROM Vinculacion_TPP v, VacacionesMetodo_TCL vm" +
                                           " WHERE vm.CodVacacionesMetodo = v.CodVacacionesMetodo AND v.NumVinculacion = " +
                                           Motor.CrearParam(dcVacaciones, "NumVinculacion", NumVinculacion);
                return Motor.LeerEscalar(dcVacaciones, "").ToString();
            }
        }
        public bool ValidarCodActoAdministrativo(decimal CodActoAdmintivo)
        {
            IDbCommand dcActoAdm = Motor.CrearCommand(cnBD);
            decimal Existe;
            Existe = new decimal();
            dcActoAdm.CommandText = "SELECT 1 FROM ACTOADMINISTRATIVO_TH " +
                                    "WHERE CODACTOADMINISTRATIVO=" + Motor.CrearParam(dcActoAdm, "Acto", CodActoAdmintivo);
            Existe = decimal.Parse(Motor.LeerEscalar(dcActoAdm, 0).ToString());
            if (Existe > 0) return true; else return false;
        }

        public DateTime ObtenerFechaFinVacacionesDerecho(decimal NumVinculacion)
        {
            IDbCommand dcVinc;
            DateTime FechaFin = DateTime.MinValue;

            using (dcVinc = Motor.CrearCommand(cnBD))
            {
                dcVinc.CommandText = "SELECT MAX(FECHAFIN) FROM VACACIONESDERECHO_TCL WHERE " +
                    "NUMVINCULACION = " + Motor.CrearParam(dcVinc, "NumVinculacion", NumVinculacion) +
                    " AND  ESTADO = 'H' ";

                FechaFin = (DateTime)Motor.LeerEscalar(dcVinc, DateTime.MinValue);

                return FechaFin;
            }
        }

        public DataTable CargarVacacionesTomadas(decimal NumVinculacion, decimal Proceso)
        {
            using (IDbCommand dcVacaciones = Motor.CrearCommand(cnBD))
            {
                dcVacaciones.CommandText = "SELECT V.CODEMPLEADO, VT.* FROM VACACIONESTOMADAS_TCL VT INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION=VT.NUMVINCULACION WHERE VT.NUMVINCULACION = " +
                    Motor.CrearParam(dcVacaciones, "NUMVINCULACION", NumVinculacion) + " AND VT.PROCESO=" + Motor.CrearParam(dcVacaciones, "PROCESO", Proceso);

                return Motor.CargarDatos(dcVacaciones);
            }
        }

        public void BorrarVacacionesDerecho(decimal NumVinculacion, decimal Periodo)
        {
            using (IDbCommand dcDelDer = Motor.CrearCommand(cnBD))
            {
                dcDelDer.CommandText = "DELETE FROM VACACIONESDERECHO_TCL WHERE NUMVINCULACION=" +
                    Motor.CrearParam(dcDelDer, "NUMVINCULACION", NumVinculacion) + " AND PERIODO=" + Motor.CrearParam(dcDelDer, "PERIODO", Periodo);

                Motor.EjecutarNoQuery(dcDelDer);
            }
        } 
 
        public bool ExisteNovSituacionLaboralQueCruzaVacaciones(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin)
        {
            string varSalud;
            varSalud = Motor.LeerConfiguracion(2011, "0").ToString();

            using (IDbConnection cn2 = Motor.CrearConnection())
            {
                using (IDbCommand dcDatos = Motor.CrearCommand(cn2))
                {
                    cn2.Open();
                    dcDatos.CommandText = " Select FechaIni, FechaFin from VinculacionDet_tpp WHERE " +
                        "Numvinculacion= " + NumVinculacion.ToString() +
                        " AND  codsituacionlaboral in ( " + varSalud + ") " +
                        "And FechaIni is not null  And TipoReg In (2) And Origen Not In (6) ";

                    using (IDataReader dr = dcDatos.ExecuteReader())
                    {
                        if (dr.Read())
                        {
                            DateTime FechaIniSituacion;
                            DateTime FechaFinSituacion = default(DateTime);

                            FechaIniSituacion = dr.GetDateTime(0);
                            Object ValorFechaFin = dr.GetValue(1);
                            if (!(ValorFechaFin == DBNull.Value))
                            {
                                FechaFinSituacion = dr.GetDateTime(1);
                                if (FechaIni <= FechaIniSituacion && FechaFin >= FechaIniSituacion && FechaFin <= FechaFinSituacion)
                                {
                                    return true;
                                }
                                else if (FechaIni >= FechaIniSituacion && FechaIni <= FechaFinSituacion)
                                {
                                    return true;
                                }
                                else if (FechaIni <= FechaIniSituacion && FechaFin >= FechaFinSituacion)
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                if (FechaIni <= FechaIniSituacion && FechaFin >= FechaIniSituacion)
                                {
                                    return true;
                                }
                                else if (FechaIni >= FechaIniSituacion)
                                {
                                    return true;
                                }
                            }

                        }

                    }
                }
            }

            return false;
        }

        public void CargarVacacionesAplazadasyPorDerecho(decimal NumVinculacion, bool esimportacion=false)
        {
            try
            {
                int regMax;
                int contRegs = 0;
                string function;

                function = Motor.LeerConfiguracion(6495, "N").Equals("S") ? Motor.Sql.FloorNumeric("vd.Dias") : Motor.Sql.TruncNumeric(Motor.Sql.ConvNumber("vd.Dias"), 0, 0);
                regMax = (int)MaxPeriodosVacaciones(NumVinculacion);

                DataSourceVacacionesDerecho.Clear();
                DataSourceVacacionesDerecho.AcceptChanges();

                using (IDbConnection cn2 = Motor.CrearConnection())
                {
                    cn2.Open();
                    using (IDbCommand dcDatos = Motor.CrearCommand(cn2))
                    {
                        dcDatos.CommandText =
                                                    @"SELECT * FROM (SELECT  vd.NumVinculacion 
                                                       ,vd.Periodo 
                                                       ," + function + @" as Dias 
                                                       ,vd.FechaIni FechaIni 
                                                       ,vd.FechaFin FechaFin 
                                                       ,'Derecho' TipoDisfrute
                                                       ,vd.DiasTipo 
                                               FROM    VacacionesDerecho2_VICL vd 
                                               WHERE   vd.NumVinculacion =  " + Motor.CrearParam(dcDatos, "NumVinculacion", NumVinculacion) + @"
                                                       AND vd.Estado NOT IN ('H','C')  
                                                       AND " + function + @" >= 1  
                                               UNION 
                                               SELECT  vd.NumVinculacion 
                                                       ,vd.Periodo
                                                       ," + function + @" as Dias 
                                                       ,null FechaIni 
                                                       ,null FechaFin 
                                                       ,'Aplazamiento' TipoDisfrute
                                                       ,vd.DiasTipo  
                                               FROM    VacacionesAplazadasDer_VICL vd  
                                               WHERE   vd.NumVinculacion =  " + Motor.NombreParam("NumVinculacion") + @"
                                               UNION 
                                                SELECT  vd.NumVinculacion 
                                                        ,vd.Periodo
                                                        ," + function + @" as Dias 
                                                        ,vd.fechaini  FechaIni
                                                        ,vd.FechaFin  FechaFin
                                                        ,'Interrupción' TipoDisfrute
                                                        ,vd.DiasTipo  
                                                FROM    VACACIONINTERRUMPIDADER_VICL vd  
                                                WHERE  
                                                1=1
                                                and vd.NumVinculacion = " + Motor.NombreParam("NumVinculacion") + ") Sub" + (esimportacion ? " ORDER BY 2 DESC" : " ORDER BY 2 ASC" + ((Motor.LeerConfiguracion(6277, "N") == "S") ? ", CASE WHEN TipoDisfrute = 'Interrupción' THEN 1 WHEN TipoDisfrute='Aplazamiento' THEN 2 ELSE 3 END" : ""));

                        System.Data.DataTable dtVacacionesPendientes = new System.Data.DataTable();
                        Motor.CargarDatos(dtVacacionesPendientes, dcDatos);
                        Motor.Auditoria.Pista(NumVinculacion,"CL","VACACIONESTOMADAS","S",Motor.Auditoria.SerializarJson(dtVacacionesPendientes));
                        using (IDataReader dr = Motor.CrearDataReader(dcDatos))
                        {
                            while (dr.Read() && contRegs < regMax)
                            {
                                DataRow drNew;
                                drNew = DataSourceVacacionesDerecho.NewRow();
                                drNew["NumVinculacion"] = dr.GetDecimal(0);
                                drNew["Periodo"] = dr.GetDecimal(1);
                                drNew["Dias"] = dr.GetValue(2);
                                if (!dr.IsDBNull(3)) drNew["FechaIni"] = dr.GetDateTime(3);
                                if (!dr.IsDBNull(4)) drNew["FechaFin"] = dr.GetDateTime(4);
                                drNew["DiasTipo"] = dr.GetString(6);
                                drNew["TIPODISFRUTE"] = dr.GetString(5);
                                drNew["DIASTIEMPO"] = "";
                                drNew["DIASDINERO"] = "";

                                DataSourceVacacionesDerecho.Rows.Add(drNew);
                                contRegs++;
                            }
                            DataSourceVacacionesDerecho.DefaultView.Sort = "FechaIni";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error consultando vacaciones: "+ex.Message);
            }
            finally
            {
                if (cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }
        
        public decimal TotalPeriodosAcumulados(decimal Numvinculacion)
        {

            object SelPET = 0;
            string sql;
            sql = @"SELECT  
                                COUNT(VD.PERIODO) TOTAL
                              FROM 
                               VACACIONESDERECHO2_VICL VD
                              WHERE VD.NUMVINCULACION = " + Numvinculacion.ToString() + @"
                                AND VD.ESTADO NOT IN('H','C')
                                AND VD.DIAS >= 1 ";
            SelPET = Motor.LeerEscalar(sql, 0);

            return decimal.Parse(SelPET.ToString());
        }

        public bool SeleccionarVacacionesDerecho(decimal NumVinculacion, decimal Periodo)
        {
            using (IDbCommand dcVacaDerecho = Motor.CrearCommand(cnBD))
            {
                dcVacaDerecho.CommandText = @"select 'true' from VACACIONESDERECHO_TCL
                                     Where 
                                     NumVinculacion = " + NumVinculacion.ToString() + @"
                                     and PERIODO = " + Periodo.ToString();
                return bool.Parse(Motor.LeerEscalar(dcVacaDerecho, "false").ToString());
            }
        }

        public void ActualizarEstadoVacacionesDerecho(decimal NumVinculacion, decimal Periodo, string Estado)
        {
            using (IDbCommand dcVacaDerecho = Motor.CrearCommand(cnBD))
            {
                dcVacaDerecho.CommandText = @"UPDATE VACACIONESDERECHO_TCL  SET ESTADO = " + Motor.CrearParam(dcVacaDerecho, "Estado", Estado ?? "") + @" 
                                     WHERE 
                                     NUMVINCULACION = " + NumVinculacion.ToString() + @"
                                     AND PERIODO = " + Periodo.ToString();
                SeleccionarAuditoria(NumVinculacion, Periodo);
                var antes = Motor.Auditoria.SerializarJson(dsVacacionesTomadas2.Tables["VACACIONESDERECHO"]);
                Motor.EjecutarNoQuery(dcVacaDerecho);
                SeleccionarAuditoria(NumVinculacion, Periodo);
                var despues= Motor.Auditoria.SerializarJson(dsVacacionesTomadas2.Tables["VACACIONESDERECHO"]);
                Motor.Auditoria.Pista(NumVinculacion,"CL", "VacacionesTomadas","U", antes, despues); 
            }
           
        }

        private void SeleccionarAuditoria(decimal numVinculacion, decimal Periodo)
        {
            if (!Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.SqlClient) || 
                Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.SqlClient) && !Motor.TransaccionActiva)
            {
                using (IDbCommand dcAuditoria = Motor.CrearCommand(cnBD))
                {
                    dcAuditoria.CommandText = @"select 
                                            NumVinculacion,
                                            Periodo,
                                            Dias,
                                            FechaIni,
                                            FechaFin,
                                            DiasTipo
                                     FROM   VACACIONESDERECHO_TCL
                                     Where 
                                     NumVinculacion = " + numVinculacion.ToString() + @"
                                     and Periodo = " + Periodo.ToString();

                    daDatos = Motor.CrearDataAdapter(dcAuditoria);

                    Motor.CargarDatos(dsVacacionesTomadas2.Tables["VacacionesDerecho"].DataSet, daDatos, "VacacionesDerecho");
                }
            }
        }
        #endregion
    }
}
