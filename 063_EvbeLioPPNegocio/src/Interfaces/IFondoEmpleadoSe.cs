using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvbeLio.PP.Entidades;

namespace EvbeLio.PP.Interfaces
{
    /// <summary>
    /// Contrato del servicio FondoEmpleadoSe: los métodos que llama su controlador.
    /// </summary>
    public interface IFondoEmpleadoSe
    {
        Task<IResponseService> Insertar(FondoPorEmpleado_TPP fondoEmpleado);
        Task<IResponseService> ObtenerDatos(string codEmpleadoInicial, string codEmpleadoFinal, string novedadTipo, DateTime fechaAfiliacionInicial, DateTime fechaAfiliacionFinal);
    }
}
