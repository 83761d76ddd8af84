using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvbeLio.PP.Entidades;

namespace EvbeLio.PP.Interfaces
{
    /// <summary>
    /// Contrato del servicio EquipoTrabajoSe: los métodos que llama su controlador.
    /// </summary>
    public interface IEquipoTrabajoSe
    {
        Task<IResponseService> Actualizar(EquipoTrabajo_TEO equipo);
        Task<IResponseService> Insertar(EquipoTrabajo_TEO equipo);
        Task<IResponseService> Obtener(string codEmpleadoPadre, string codEmpleado);
    }
}
