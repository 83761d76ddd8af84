using EVROLIN.HG.BD;
using EvbeLio.FM.BD.Contexto;
using System.Collections.Generic;
using System.Linq;
using UsuarioAsignar_M = FendaNo.Modelo.PE.UsuarioAsignar_M;

namespace EvbeLio.FM.BD
{
    public partial class SancionMoraBD
    {
        /// <summary>
        /// Usuarios activos con el permiso sobre el objeto (ACCIONOBJETO_TH, ROLACCION_TH, ROLUSUARIO_TH), cada uno con la
        /// cantidad de conciliaciones que ya tiene asignadas (CONCILIACIONASIGDET_TPE del tipo de asignación dado) en los
        /// estados dados; un usuario sin asignaciones cuenta 0. Se consulta en el motor que se pasa (GALBEDEX).
        /// (FM ProcesoSancionMoraArchivoLegisPrc reparte con esta lista las conciliaciones del archivo).
        /// </summary>
        public List<UsuarioAsignar_M> ObtenerUsuarioAsignarMasivoConciliacion(string objeto, string permiso, List<decimal> estadosValidos, decimal codConciliacionAsig, Motor motorConsulta)
        {
            using (FMContexto contexto = new FMContexto(motorConsulta))
            {
                List<string> usuarios = ObtenerUsuariosObjeto(contexto, objeto, permiso);
                var cantidades = (from d in contexto.ConciliacionAsigDet_MPE
                                  join c in contexto.Conciliacion_MPE on d.CODCONCILIACION equals c.CODCONCILIACION
                                  where d.CODCONCILIACIONASIG == codConciliacionAsig && estadosValidos.Contains(c.CODESTADOCONCILIACION)
                                  group d by d.USUARIO into g
                                  select new { Usuario = g.Key, Cantidad = g.Count() }).ToList();
                return usuarios.Select(x => new UsuarioAsignar_M { Usuario = x, Cantidad = cantidades.Where(c => c.Usuario == x).Sum(c => c.Cantidad) }).ToList();
            }
        }

        /// <summary>
        /// Como ObtenerUsuarioAsignarMasivoConciliacion, contando los fallos asignados (FALLOASIGDET_TPE, FALLO_TPE).
        /// </summary>
        public List<UsuarioAsignar_M> ObtenerUsuarioAsignarMasivoFallo(string objeto, string permiso, List<decimal> estadosValidos, decimal codFalloAsig, Motor motorConsulta)
        {
            using (FMContexto contexto = new FMContexto(motorConsulta))
            {
                List<string> usuarios = ObtenerUsuariosObjeto(contexto, objeto, permiso);
                var cantidades = (from d in contexto.FalloAsigDet_MPE
                                  join f in contexto.Fallo_MPE on d.CODPRESTACION equals f.CODPRESTACION
                                  where d.CODFALLOASIG == codFalloAsig && estadosValidos.Contains(f.CODESTADOFALLO)
                                  group d by d.USUARIO into g
                                  select new { Usuario = g.Key, Cantidad = g.Count() }).ToList();
                return usuarios.Select(x => new UsuarioAsignar_M { Usuario = x, Cantidad = cantidades.Where(c => c.Usuario == x).Sum(c => c.Cantidad) }).ToList();
            }
        }

        private static List<string> ObtenerUsuariosObjeto(FMContexto contexto, string objeto, string permiso)
        {
            string objetoMayuscula = objeto.ToUpper();
            return (from ao in contexto.AccionObjeto_MH
                    join ra in contexto.RolAccion_MH on ao.CODACCION equals ra.CODACCION
                    join ru in contexto.RolUsuario_MH on ra.ROL equals ru.ROL
                    join u in contexto.Usuario_MH on ru.USUARIO equals u.USUARIO
                    where ao.OBJETO.ToUpper() == objetoMayuscula && ao.PERMISO == permiso && u.INACTIVO == "N"
                    select ru.USUARIO).Distinct().ToList();
        }
    }
}
