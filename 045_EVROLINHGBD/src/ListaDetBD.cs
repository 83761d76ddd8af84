/*
 * Data access for ListaDet_TH detail rows keyed by CodLista, plus two existence checks. The
 * constructor creates the commands on one connection and binds the data adapter to the select
 * command. Insertar checks the permission, inserts, reloads every detail row of that list into
 * dsListaDet and audits the serialized table. The existence checks build short-lived count
 * commands and return true when the count is above zero.
 */
using System;
using EVROLIN.HG.Comun;
using System.Data;
using EvbeLio.PP.Modelo;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// BD de ListaDet
    /// </summary>

    public class ListaDetBD : BaseBD
    {
        #region Propiedas privadas
        /// <summary>
        /// Holds all detail rows of the list loaded last; DataSourceListaDet and the audit
        /// snapshots read from it.
        /// </summary>
        private ListaDetDs dsListaDet;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;

        // Conexion de la BD
        private IDbConnection cnBD;

        // Adaptadores para controlar lo que se lee de BD
        private IDbDataAdapter daDatos;

        #endregion Propiedas privadas

        #region Construccion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="MotorBD">Motor</param>
        public ListaDetBD(Motor MotorBD) : base(MotorBD)
        {
            dsListaDet = new ListaDetDs();

            // Creamos el connection y los demas comandos que no viajan en una transaccion
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);

            // The adapter runs dcSel, so the CodLista value set on dcSel chooses the rows loaded.
            daDatos = Motor.CrearDataAdapter(dcSel);

            // The placeholder names created here must match the names later passed to ValorParam.
            dcIns.CommandText = "Insert Into ListaDet_TH(CodLista,Valor,Etiqueta,Estado,Obs) " +
                                   "Values(" +
                                        Motor.CrearParam(dcIns, "CodLista") + "," +
                                        Motor.CrearParam(dcIns, "Valor") + "," +
                                        Motor.CrearParam(dcIns, "Etiqueta") + "," +
                                        Motor.CrearParam(dcIns, "Estado") + "," +
                                        Motor.CrearParam(dcIns, "Obs") + ")";

            // Returns every detail row of one list, not a single row.
            dcSel.CommandText = "Select " +
                                    "CodLista, " +
                                    "Valor, " +
                                    "Etiqueta, " +
                                    "Estado, " +
                                    "Obs " +
                                    "From ListaDet_TH Where CodLista=" + Motor.CrearParam(dcSel, "CodLista");
        }

        /// <summary>
        /// Cerrando la BD
        /// </summary>
        /// <param name="disposing">disposing</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsListaDet.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsListaDet = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            base.Dispose(disposing);
        }
        #endregion Construccion

        #region Metodos

        /// <summary>
        /// Etiqueta and Obs are passed through as objects without any check here.
        /// </summary>
        public void Insertar(decimal CodLista, string Valor, Object Etiqueta, string Estado, Object Obs)
        {
            // Verificando el permiso de Insertar
            Motor.Seguridad.Permiso("ListaDet", "I");

            // Asignando los parametros de entrada
            // ADVERTENCIA!!!   Parametros solo asignados para el caso Insertar, si se quiere Auditar Antes de Ejecutar
            Motor.ValorParam(dcIns, "CodLista", CodLista);
            Motor.ValorParam(dcIns, "Valor", Valor);
            Motor.ValorParam(dcIns, "Etiqueta", Etiqueta);
            Motor.ValorParam(dcIns, "Estado", Estado);
            Motor.ValorParam(dcIns, "Obs", Obs);

            Motor.EjecutarNoQuery(dcIns);
            // Reloads the whole list, so the insert audit holds all of its detail rows and not
            // only the new one.
            Seleccionar(CodLista, true);
            string Serz = Motor.Auditoria.SerializarJson(dsListaDet.Tables["ListaDet_TH"]);
            Motor.Auditoria.Pista("HG", "ListaDet", "I", Serz);
        }


        /// <summary>
        /// Read for callers: it checks permission "S" and audits what it loaded.
        /// </summary>
        public void Seleccionar(decimal CodLista)
        {
            // Verificando el permiso de Seleccionar
            Motor.Seguridad.Permiso("ListaDet", "S");

            // Asignando los parametros de entrada
            Motor.ValorParam(dcSel, "CodLista", CodLista);

            Motor.CargarDatos(dsListaDet, daDatos, "ListaDet_TH");

            // Auditoria Consulta Exitosa o SELECT 
            string SerSel = Motor.Auditoria.SerializarJson(dsListaDet.Tables["ListaDet_TH"]);
            Motor.Auditoria.Pista("HG", "ListaDet", "S", SerSel);
        }

        /// <summary>
        /// Loads only when the provider is not SqlClient or when no transaction is active;
        /// otherwise dsListaDet keeps its previous rows.
        /// </summary>
        public void Seleccionar(decimal CodLista, bool auditoriaConsulta)
        {
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient ||
                 (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient && Motor.TransaccionActiva == false))
            {
                // Asignando los parametros de entrada
                Motor.ValorParam(dcSel, "CodLista", CodLista);

                // Invocando el DataAdapter en la BD
                Motor.CargarDatos(dsListaDet, daDatos, "ListaDet_TH");
            }
        }


        /// <summary>
        /// True when at least one detail row of the list has this Valor. The count text is parsed,
        /// so 2 gives true and 0 gives false.
        /// </summary>
        public bool ExisteListaDet(decimal CodLista, string Valor)
        {
            decimal Registros;

            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "Select Count(*)Registro From ListaDet_TH Where CodLista= " + Motor.CrearParam(Comando, "CodLista", CodLista.ToString()) +
                                        " And Valor= " + Motor.CrearParam(Comando, "Valor", Valor);

                Registros = decimal.Parse(Motor.LeerEscalar(Comando,0).ToString());
                if (Registros > 0)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Checks Empleado_TPP for the code; the parameter is named Valor even though it is matched
        /// against CodEmpleado.
        /// </summary>
        public bool ExisteEmpleado(decimal Valor)
        {
            decimal Registros;

            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "Select Count(*) Registro From Empleado_TPP Where CodEmpleado=" + Motor.CrearParam(Comando, "Valor", Valor.ToString());

                Registros = decimal.Parse(Motor.LeerEscalar(Comando, 0).ToString());
                if (Registros > 0)
                    return true;
                else
                    return false;
            }
        }

        #endregion Metodos

        #region Propiedas
        /// <summary>
        /// Exposes the rows from the latest Seleccionar or Insertar reload.
        /// </summary>
        public DataTable DataSourceListaDet
        {
            get
            {
                return dsListaDet.Tables["ListaDet_TH"];
            }
        }
        #endregion Propiedas
    }
}
