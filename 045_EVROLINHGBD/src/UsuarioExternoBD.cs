/*
 * Handles data access for external users. It reads and writes their records, their links to
 * employees or pensioners, access motives, entities, connections, AFP records and API users. Most
 * methods query one context that is created in the constructor and released in Dispose, and the
 * write methods call SaveChanges right away. The three raw-SQL queries open their own short-lived
 * context, optionally on another Motor. Pensioner methods first turn a document number into an
 * employee code through Empleado_MPP before touching UsuarioExternoEmpleado_MH.
 */
using Humano = EvbeLio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using EVROLIN.HG.BD.Contexto;
using EvbeLio.HG.Modelo;

namespace EVROLIN.HG.BD
{
    public class UsuarioExternoBD : BaseBD
    {
        /// <summary>
        /// Shared by every LINQ method, so entities returned by one method stay tracked, and a
        /// later SaveChanges on this context writes any changes made to them.
        /// </summary>
        private HGContexto _HGContexto;

        public UsuarioExternoBD(Motor MotorBD): base(MotorBD)
        {
            _HGContexto = new HGContexto(Motor);
        }

        /// <summary>
        /// The context is disposed only on the managed path, but the reference is cleared in both
        /// cases, so the instance cannot run queries afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _HGContexto.Dispose();
            }
            _HGContexto = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns the first record matching both document type and number, or null when none
        /// exists.
        /// </summary>
        public Humano.HG.Modelo.UsuarioExterno_MH Seleccionar(decimal codTipoDocumento, string numeroDocumento)
        {
            return _HGContexto.UsuarioExterno_MH
                .FirstOrDefault(x => x.CODTIPODOCUMENTO == codTipoDocumento && x.NUMERODOCUMENTO == numeroDocumento);
        }

        /// <summary>
        /// Matches on the number alone with no ordering, so if the same number exists under two
        /// document types, the query does not decide which row comes back.
        /// </summary>
        public Humano.HG.Modelo.UsuarioExterno_MH Seleccionar(string numeroDocumento)
        {
            return _HGContexto.UsuarioExterno_MH
                .FirstOrDefault(x => x.NUMERODOCUMENTO == numeroDocumento);
        }

        /// <summary>
        /// Null unless a link exists for this exact combination of document, employee and access
        /// motive.
        /// </summary>
        public Humano.HG.Modelo.UsuarioExternoEmpleado_MH SeleccionarEmpleado(decimal codTipoDocumento, string numeroDocumento, decimal codEmpleado, decimal codMotivoAcceso)
        {
            return _HGContexto.UsuarioExternoEmpleado_MH
                .FirstOrDefault(x => x.CODTIPODOCUMENTO == codTipoDocumento
                                  && x.NUMERODOCUMENTO == numeroDocumento
                                  && x.CODEMPLEADO == codEmpleado
                                  && x.CODMOTIVOACCESO == codMotivoAcceso);
        }

        public List<Humano.HG.Modelo.UsuarioExternoAcceso_MH> SeleccionarAccesos(decimal codMotivoAcceso)
        {
            return _HGContexto.UsuarioExternoAcceso_MH
                .Where(x => x.CODMOTIVOACCESO == codMotivoAcceso)
                .ToList();
        }

        /// <summary>
        /// SaveChanges runs at once and also saves any other pending changes held by the shared
        /// context.
        /// </summary>
        public void Insertar(UsuarioExterno_MH usuarioExterno)
        {
            _HGContexto.UsuarioExterno_MH.Add(usuarioExterno);
            _HGContexto.SaveChanges();
        }

        public void ActualizarClave(decimal codTipoDocumento, string numeroDocumento, string clave)
        {
            // The returned entity is tracked by the shared context, so setting CLAVE and then
            // calling SaveChanges writes the new value; if no user matches, the assignment below
            // throws NullReferenceException.
            var usuarioExterno = Seleccionar(codTipoDocumento, numeroDocumento);
            usuarioExterno.CLAVE = clave;
            _HGContexto.SaveChanges();
        }

        public void InsertarEmpleado(Humano.HG.Modelo.UsuarioExternoEmpleado_MH usuarioExternoEmpleado)
        {
            _HGContexto.UsuarioExternoEmpleado_MH.Add(usuarioExternoEmpleado);
            _HGContexto.SaveChanges();
        }

        /// <summary>
        /// On entry CODEMPLEADO holds the pensioner's document number, not an employee code. For
        /// example, 12345 becomes "12345" and is matched against NUMDOCUMENTO.
        /// </summary>
        public void InsertarPensionado(Humano.HG.Modelo.UsuarioExternoEmpleado_MH usuarioExternoEmpleado)
        {
            // Se busca en humano.tpp.empleado para traer el codEmpleado de  Humano
            var pensionado = _HGContexto.Empleado_MPP.FirstOrDefault(x => x.NUMDOCUMENTO == usuarioExternoEmpleado.CODEMPLEADO.ToString());
            // When no employee has that document, nothing is added or saved.
            if (pensionado == null) throw new ApplicationException("No se encontro el pensionado con código " + usuarioExternoEmpleado.CODEMPLEADO.ToString());
            // Replaces the document number with the real employee code before the link is stored.
            usuarioExternoEmpleado.CODEMPLEADO = pensionado.CODEMPLEADO;
            _HGContexto.UsuarioExternoEmpleado_MH.Add(usuarioExternoEmpleado);
            _HGContexto.SaveChanges();
        }

        /// <summary>
        /// Leaves out entities whose IGNORARALCONSOLIDAR is "S".
        /// </summary>
        public List<Humano.PP.Modelo.Entidad_MH> SeleccionarEntidades()
        {
            return _HGContexto.Entidad_MH
                .Where(x => x.IGNORARALCONSOLIDAR != "S")
                .ToList();
        }

        public List<Humano.HG.Modelo.Conexion_MH> SeleccionarConexiones()
        {
            return _HGContexto.Conexion_MH
                .ToList();
        }

        public List<Humano.HG.Modelo.MotivoAcceso_TH> CargarListaMotivoAcceso()
        {
            return _HGContexto.MotivoAcceso_TH
                .ToList();
        }

        /// <summary>
        /// Returns one row per vinculación of the employee, newest FECHAINGRESONOMINA first, so
        /// FirstOrDefault yields the latest one. The result is null when the join finds nothing.
        /// motorLocal only chooses which engine the temporary context uses.
        /// </summary>
        public UsuarioExternoEmpleado ObtenerEmpleado(decimal codEmpleado, Motor motorLocal = null)
        {
            using (HGContexto hgContextoP = new HGContexto(motorLocal ?? Motor))
            {
                // CrearParamEF adds the value to this list, and its return is concatenated into
                // the SQL text. The list is then passed as an array to SqlQuery.
                List<object> lstParam = new List<object>();
                string sqlEmpleado =
                    @"SELECT 
                            E.CODEMPLEADO, 
                            V.NUMVINCULACION, 
                            E.ACTIVO, 
                            V.CODVINCULACIONESTADO, 
                            V.RETIROCONFIRMADO 
                        FROM EMPLEADO_TPP E
                        INNER JOIN VINCULACION_TPP V on E.CODEMPLEADO = V.CODEMPLEADO
                        INNER JOIN VINCULACIONESTADO_TPP VT on V.CODVINCULACIONESTADO = VT.CODVINCULACIONESTADO
                        WHERE E.CODEMPLEADO = " + Motor.CrearParamEF(lstParam, codEmpleado) +
                    @"
                        ORDER BY V.FECHAINGRESONOMINA DESC";
                // Todos los empleados tienen minimo una vinculacion, la mayor es la ultima 
                return hgContextoP.Database.SqlQuery<UsuarioExternoEmpleado>(sqlEmpleado, lstParam.ToArray()).FirstOrDefault();
            }
        }

        /// <summary>
        /// Same query as ObtenerEmpleado but filtered by NUMDOCUMENTO. If several employee rows
        /// share that document, the newest vinculación among all of them is returned.
        /// </summary>
        public UsuarioExternoEmpleado ObtenerPensionado(string numDocumentoPensionado, Motor motorLocal = null)
        {
            using (HGContexto hgContextoP = new HGContexto(motorLocal ?? Motor))
            {
                List<object> lstParam = new List<object>();
                string sqlEmpleado =
                    @"SELECT 
                            E.CODEMPLEADO, 
                            V.NUMVINCULACION, 
                            E.ACTIVO, 
                            V.CODVINCULACIONESTADO, 
                            V.RETIROCONFIRMADO 
                        FROM EMPLEADO_TPP E
                        INNER JOIN VINCULACION_TPP V on E.CODEMPLEADO = V.CODEMPLEADO
                        INNER JOIN VINCULACIONESTADO_TPP VT on V.CODVINCULACIONESTADO = VT.CODVINCULACIONESTADO
                        WHERE E.NUMDOCUMENTO = " + Motor.CrearParamEF(lstParam, numDocumentoPensionado) +
                    @"
                        ORDER BY V.FECHAINGRESONOMINA DESC";
                // Todos los empleados tienen minimo una vinculacion, la mayor es la ultima 
                return hgContextoP.Database.SqlQuery<UsuarioExternoEmpleado>(sqlEmpleado, lstParam.ToArray()).FirstOrDefault();
            }
        }

        /// <summary>
        /// Produces the constant 1 for each active affiliate sharing the employee's document type
        /// and number. The numeric literal is built through Motor.Sql.Numero.
        /// </summary>
        public bool ExisteAfiliacionGalbedex(decimal codEmpleado, Motor motorLocal = null)
        {
            using (HGContexto hgContextoP = new HGContexto(motorLocal ?? Motor))
            {
                List<object> lstParam = new List<object>();
                string sqlEmpleado =
                    "SELECT " + Motor.Sql.Numero("1") + @" FROM EMPLEADO_TPP E
                    INNER JOIN AFILIADO_TFM A ON E.CODTIPODOCUMENTO = A.CODTIPODOCUMENTO AND E.NUMDOCUMENTO = A.NUMERODOCUMENTO
                    WHERE E.CODEMPLEADO = " + Motor.CrearParamEF(lstParam, codEmpleado) + @"
                    AND A.ACTIVO = '1'";

                decimal? conteo = hgContextoP.Database.SqlQuery<decimal?>(sqlEmpleado, lstParam.ToArray()).FirstOrDefault();
                // With no matching rows FirstOrDefault gives null, so the result is false; it is
                // true only when the first row reads 1.
                return conteo.HasValue && conteo.Value == 1;
            }
        }

        /// <summary>
        /// First AFP record for the document number, or null.
        /// </summary>
        public AFP_MH BuscarAFP(string numeroDocumento)
        {
            return _HGContexto.AFP_MH.FirstOrDefault(x => x.NUMERODOCUMENTO == numeroDocumento);
        }

        /// <summary>
        /// Looks up the API user by name in the shared context and returns null when it is absent.
        /// </summary>
        public UsuarioExternoApi_MH DatosUsuarioExternoApi(string sUsuario, Motor motorLocal = null)
        {
            return _HGContexto.UsuarioExternoApi_MH.FirstOrDefault(x => x.USUARIOEXTERNOAPI == sUsuario);
        }

        /// <summary>
        /// The decimal document number is turned into text to find the employee, for example 12345
        /// becomes "12345". Unlike the missing-link case, an unknown pensioner throws instead of
        /// returning null.
        /// </summary>
        public Humano.HG.Modelo.UsuarioExternoEmpleado_MH SeleccionarPensionado(decimal codTipoDocumento, string numeroDocumento, decimal numDocumentoPensionado, decimal codMotivoAcceso)
        {
            var pensionado = _HGContexto.Empleado_MPP.FirstOrDefault(x => x.NUMDOCUMENTO == numDocumentoPensionado.ToString());
            if (pensionado == null) throw new ApplicationException("No se encontró pensionado con código " + numDocumentoPensionado.ToString());
            // Uses the resolved employee code, so the result is null when that employee has no
            // link with this document and motive.
            return _HGContexto.UsuarioExternoEmpleado_MH
                .FirstOrDefault(x => x.CODTIPODOCUMENTO == codTipoDocumento
                                  && x.NUMERODOCUMENTO == numeroDocumento
                                  && x.CODEMPLEADO == pensionado.CODEMPLEADO
                                  && x.CODMOTIVOACCESO == codMotivoAcceso);
        }

    }
}
