using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.EO.BD
{
    /// <summary>
    /// Consultas sobre Estructura_TEO. La descripcion, fechas, acto administrativo y observaciones de la estructura
    /// estan en su dependencia raiz (Dependencia_TEO con el mismo codigo), que EstructuraUC escribe con DependenciaBD.
    /// </summary>
    public class EstructuraBD : BaseBD
    {
        private DataSet dsEstructura;
        IDbCommand dcIns;
        IDbCommand dcUpd;
        IDbCommand dcSel;
        IDbConnection cnBD;
        IDbDataAdapter daDatos;

        public EstructuraBD(Motor MotorBD) : base(MotorBD)
        {
            dsEstructura = new DataSet("EstructuraDS");
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);
            dcIns.CommandText = "Insert into Estructura_TEO(CodEstructura,CodEstructuraTipo,CodArbolFormato,Estado,Presupuesto,CodAlterno) values(" + this.Motor.CrearParam(dcIns, "CodEstructura") + "," + this.Motor.CrearParam(dcIns, "CodEstructuraTipo") + "," + this.Motor.CrearParam(dcIns, "CodArbolFormato") + "," + this.Motor.CrearParam(dcIns, "Estado") + "," + this.Motor.CrearParam(dcIns, "Presupuesto") + "," + this.Motor.CrearParam(dcIns, "CodAlterno") + ")";
            dcUpd.CommandText = "Update Estructura_TEO set CodEstructuraTipo=" + this.Motor.CrearParam(dcUpd, "CodEstructuraTipo") + ",CodArbolFormato=" + this.Motor.CrearParam(dcUpd, "CodArbolFormato") + ",Estado=" + this.Motor.CrearParam(dcUpd, "Estado") + ",Presupuesto=" + this.Motor.CrearParam(dcUpd, "Presupuesto") + ",CodAlterno=" + this.Motor.CrearParam(dcUpd, "CodAlterno") + " where CodEstructura=" + this.Motor.CrearParam(dcUpd, "CodEstructura");
            // Column order is the one EstructuraUC.Cargar_Estructura reads by position.
            dcSel.CommandText = "Select D.Dependencia Estructura,E.CodEstructuraTipo,E.CodArbolFormato,E.Estado,E.Presupuesto,D.FechaIni,D.FechaFin,D.CodActoAdministrativo,D.ActoAdministrativoFecha,D.ActoAdministrativoNumero,D.Obs,E.CodAlterno" +
                " from Estructura_TEO E left join Dependencia_TEO D on D.CodDependencia = E.CodEstructura where E.CodEstructura=" + this.Motor.CrearParam(dcSel, "CodEstructura");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsEstructura.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsEstructura = null;
            dcIns = null;
            dcUpd = null;
            dcSel = null;
            base.Dispose(disposing);
        }

        public void Insertar(string CodEstructura, decimal CodEstructuraTipo, decimal CodArbolFormato, string Estado, decimal Presupuesto, object CodAlterno)
        {
            string sPista = " CodEstructura=" + CodEstructura + " CodEstructuraTipo=" + CodEstructuraTipo.ToString() + " CodArbolFormato=" + CodArbolFormato.ToString() + " Estado=" + Estado + " Presupuesto=" + Presupuesto.ToString() + " CodAlterno=" + CodAlterno.ToString();
            Motor.Seguridad.Permiso("Estructura", "I");
            Motor.ValorParam(dcIns, "CodEstructura", CodEstructura);
            Motor.ValorParam(dcIns, "CodEstructuraTipo", CodEstructuraTipo);
            Motor.ValorParam(dcIns, "CodArbolFormato", CodArbolFormato);
            Motor.ValorParam(dcIns, "Estado", Estado);
            Motor.ValorParam(dcIns, "Presupuesto", Presupuesto);
            Motor.ValorParam(dcIns, "CodAlterno", CodAlterno);
            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("EO", "Estructura", "I", sPista);
        }

        public void Actualizar(string CodEstructura, decimal CodEstructuraTipo, decimal CodArbolFormato, string Estado, decimal Presupuesto, object CodAlterno)
        {
            string sPista = " CodEstructura=" + CodEstructura + " CodEstructuraTipo=" + CodEstructuraTipo.ToString() + " CodArbolFormato=" + CodArbolFormato.ToString() + " Estado=" + Estado + " Presupuesto=" + Presupuesto.ToString() + " CodAlterno=" + CodAlterno.ToString();
            Motor.Seguridad.Permiso("Estructura", "U");
            Motor.ValorParam(dcUpd, "CodEstructuraTipo", CodEstructuraTipo);
            Motor.ValorParam(dcUpd, "CodArbolFormato", CodArbolFormato);
            Motor.ValorParam(dcUpd, "Estado", Estado);
            Motor.ValorParam(dcUpd, "Presupuesto", Presupuesto);
            Motor.ValorParam(dcUpd, "CodAlterno", CodAlterno);
            Motor.ValorParam(dcUpd, "CodEstructura", CodEstructura);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("EO", "Estructura", "U", sPista);
        }

        public void Seleccionar(string CodEstructura)
        {
            Motor.ValorParam(dcSel, "CodEstructura", CodEstructura);
            Motor.CargarDatos(dsEstructura, daDatos, "Estructura_TEO");
        }

        /// <summary>
        /// Condicion del filtro de estructuras (columnas CODESTRUCTURA y DEPENDENCIA de la grilla).
        /// </summary>
        public IDbCommand CargarFiltro(string CodEstructura, string Descripcion)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                if (!String.IsNullOrWhiteSpace(CodEstructura))
                    Comando.CommandText += " AND CODESTRUCTURA = " + Motor.CrearParam(Comando, "CODESTRUCTURA", CodEstructura);

                if (!String.IsNullOrWhiteSpace(Descripcion))
                    Comando.CommandText += " AND " + Motor.Sql.DividirParaLike(Descripcion.ToUpper(), "DEPENDENCIA", Comando);

                return Comando;
            }
        }

        /// <summary>
        /// True cuando el codigo ya esta en Estructura_TEO.
        /// </summary>
        public bool consultar_Estructura(string CodEstructura)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "Select Count(*) from Estructura_TEO where CodEstructura=" + Motor.CrearParam(Comando, "CodEstructura", CodEstructura);
                return Convert.ToDecimal(Motor.LeerEscalar(Comando, 0)) > 0;
            }
        }

        /// <summary>
        /// True cuando alguna estructura esta activa (Estado 'A').
        /// </summary>
        public bool ExisteEstructuraActiva()
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "Select Count(*) from Estructura_TEO where Estado = 'A'";
                return Convert.ToDecimal(Motor.LeerEscalar(Comando, 0)) > 0;
            }
        }

        /// <summary>
        /// True cuando otra estructura, distinta de CodEstructura, esta activa.
        /// </summary>
        public bool ExisteEstructuraActiva(string CodEstructura)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "Select Count(*) from Estructura_TEO where Estado = 'A' and CodEstructura <> " + Motor.CrearParam(Comando, "CodEstructura", CodEstructura);
                return Convert.ToDecimal(Motor.LeerEscalar(Comando, 0)) > 0;
            }
        }

        public DataTable DataSourceEstructura
        {
            get
            {
                return dsEstructura.Tables["Estructura_TEO"];
            }
        }
    }
}
