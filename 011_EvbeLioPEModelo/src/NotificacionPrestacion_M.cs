/*
 * Groups benefit, act and type codes, the employee text and an attached request file with two
 * dates, FechaFijacion and FechaDesFijacion, which stay null when unset.
 */
using FendaNo.Modelo.PE;
using System;

namespace EvbeLio.PE.Modelo;

public class NotificacionPrestacion_M {
    public decimal CodPrestacion { get; set; }
    public decimal CodActo { get; set; }
    public decimal CodTipoPrestacion { get; set; }
    public string TipoPrestacion { get; set; }
    public string Empleado { get; set; }
    public DateTime? FechaFijacion { get; set; }
    public DateTime? FechaDesFijacion { get; set; }

    public PeticionArchivo_M PeticionArchivo { get; set; }
}
