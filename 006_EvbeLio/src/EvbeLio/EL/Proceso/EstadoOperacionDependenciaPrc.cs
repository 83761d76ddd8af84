/*
 * Manages per-dependency status entries for the active bulletin. The constructor parses
 * Motor.Certificado.Usuario as a decimal and caches two classifications of that user. The first is
 * "S" when EsSecretario holds, "R" when EsRector holds, else empty. The second is "S" when the
 * user is an immediate boss. A non-numeric user makes the constructor throw.
 * VerificarCargarDependenciasBoletinActivo seeds one bulletin row per dependency, choosing each
 * responsible employee through IdentificarEmpleadoResponsableDependencia. InsertarEditar then
 * inserts or updates an employee's entry, storing the cached type.
 */
using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.EL.BD;
using static EvbeLio.EL.BD.EstadoOperacionDependenciaDs;

namespace EvbeLio.EL.Proceso
{
    public class EstadoOperacionDependenciaPrc : BasePrc
    {
        private String _EmpleadoTipo = "";
        private String _JefeInmediato = "";
        public EstadoOperacionDependenciaPrc(Motor Motor) : base(Motor) 
        {
            _EmpleadoTipo = LeerEmpleadoTipo(decimal.Parse(Motor.Certificado.Usuario));
            _JefeInmediato = LeerJefeInmediato(decimal.Parse(Motor.Certificado.Usuario));
        }
        public String EmpleadoTipo {  get { return _EmpleadoTipo; } }
        public String JefeInmediato { get { return _JefeInmediato; } }


        public void VerificarCargarDependenciasBoletinActivo()
        {
            using (EstadoOperacionDependenciaBD newEstadoOperacionDependenciaBD = new EstadoOperacionDependenciaBD(Motor))
            {
                Decimal CodBoletinActivo = newEstadoOperacionDependenciaBD.CargarBoletinActivo();
                // A result of -1 ends the method with nothing inserted.
                if (CodBoletinActivo != -1)
                {
                    Decimal Conteo = newEstadoOperacionDependenciaBD.ConteoDependencias(this.Motor.Certificado.Entidad, CodBoletinActivo);
                    // Seeding happens only while this connection has zero dependencies for the
                    // bulletin, so repeat calls add no duplicates; a partly loaded bulletin is
                    // left as is.
                    if (Conteo == 0)
                    {
                        newEstadoOperacionDependenciaBD.CargarDependencias();
                        DependenciaDataTable dt = (DependenciaDataTable)newEstadoOperacionDependenciaBD.Dependencia;
                        Decimal CodEmpleadoResponsable;
                        String NombreEmpleadoResponsable;
                        foreach (DependenciaRow DependenciaRow in dt.Rows)
                        {
                            CodEmpleadoResponsable = IdentificarEmpleadoResponsableDependencia(newEstadoOperacionDependenciaBD, DependenciaRow.CodDependencia);
                            NombreEmpleadoResponsable = newEstadoOperacionDependenciaBD.ObtenerEmpleadoResponsable(CodEmpleadoResponsable);
                            // A null alternate code is passed as DBNull.Value so that the insert
                            // writes a database null.
                            object CodAlterno = DependenciaRow.IsCodAlternoNull() ? DBNull.Value : (object)DependenciaRow.CodAlterno;
                            newEstadoOperacionDependenciaBD.InsertarBoletinDependencia
                                (
                                    CodBoletinActivo,
                                    this.Motor.Certificado.Entidad,
                                    DependenciaRow.CodDependencia,
                                    DependenciaRow.Dependencia,
                                    CodEmpleadoResponsable,
                                    DependenciaRow.Opciones,
                                    NombreEmpleadoResponsable,
                                    CodAlterno
                                );
                        }
                    }
                }
            }
        }

        public Decimal CodBoletinActivo()
        {
            Decimal CodBoletinActivo;
            using (EstadoOperacionDependenciaBD newEstadoOperacionDependenciaBD = new EstadoOperacionDependenciaBD(Motor))
            {
                CodBoletinActivo = newEstadoOperacionDependenciaBD.CargarBoletinActivo();
            }
            return CodBoletinActivo;
        }

        public Decimal IdentificarEmpleadoResponsableDependencia(EstadoOperacionDependenciaBD bdEstadoOperacionDependencia, String CodDependencia)
        {
            // Lookup order is RectorEncargado, then Rector, where -1 means not found. If both
            // miss, configuration key 1002 is read with default "-1", so the result can still be
            // -1. Decimal.Parse throws if that setting is not numeric.
            Decimal CodEmpleado = bdEstadoOperacionDependencia.RectorEncargado(CodDependencia);
            if (CodEmpleado != -1)
                return CodEmpleado;
            CodEmpleado = bdEstadoOperacionDependencia.Rector(CodDependencia);
            if (CodEmpleado != -1)
                return CodEmpleado;
            CodEmpleado = Decimal.Parse(Motor.LeerConfiguracion(1002, "-1"));
            return CodEmpleado;
        }
        public void InsertarEditar(Decimal CodBoletin, String CodConexion, Decimal CodEmpleado, DateTime FechaHora, object CodBoletinDependencia, Decimal CodBoletinEstado, String Obs, Decimal PorcentajeCeseActividades)
        {
            using (EstadoOperacionDependenciaBD newEstadoOperacionDependenciaDet = new EstadoOperacionDependenciaBD(Motor))
            {
                Decimal CodBoletinDet;
                String EmpleadoTipo = "";
                EmpleadoTipo = this.EmpleadoTipo;

                // ExisteRegistro returns the existing detail code or -1, matching on bulletin,
                // connection, employee and dependency.
                CodBoletinDet = newEstadoOperacionDependenciaDet.ExisteRegistro(CodBoletin, CodConexion, CodEmpleado, CodBoletinDependencia);
                if (CodBoletinDet == -1)
                {
                    // A new detail code comes from Motor.SecuenciaCodigo on BoletinDet_TEO,
                    // numbered within CodBoletin and the entity's connection. The insert stores
                    // the type cached for the signed-in user, not one looked up for CodEmpleado.
                    CodBoletinDet = Motor.SecuenciaCodigo("BoletinDet_TEO", "CodBoletin", "SecuenciaBoletinDet", CodBoletin, "CodConexion =" +  Motor.Sql.Cadena(Motor.Certificado.Entidad));
                    newEstadoOperacionDependenciaDet.Insertar(CodBoletin, CodConexion, CodBoletinDet, CodEmpleado, EmpleadoTipo, FechaHora, CodBoletinDependencia, CodBoletinEstado, Obs, PorcentajeCeseActividades);
                }
                else
                {
                    // An update changes only state, Obs and PorcentajeCeseActividades; employee,
                    // time, dependency and type keep their inserted values.
                    newEstadoOperacionDependenciaDet.Actualizar(CodBoletin, CodConexion, CodBoletinDet, CodBoletinEstado, Obs, PorcentajeCeseActividades);
                }
            }
        }
        public String LeerEmpleadoTipo(decimal CodEmpleado)
        {
            using (EstadoOperacionDependenciaBD bd = new EstadoOperacionDependenciaBD(Motor))
            {
                // EsSecretario wins when both checks hold; the BD object is disposed before "" is
                // returned for neither.
                if (bd.EsSecretario(CodEmpleado)) return "S";
                if (bd.EsRector(CodEmpleado)) return "R";
            }
            return "";
        }
        public String LeerJefeInmediato(decimal dCodEmpleado)
        {
            using (EstadoOperacionDependenciaBD bd = new EstadoOperacionDependenciaBD(Motor))
            {
                // Only an exact "S" from EsJefeInmediato is kept; any other value becomes an empty
                // string.
                if (bd.EsJefeInmediato(dCodEmpleado) == "S")
                    return "S";
            }
            return "";
        }
    }
}
