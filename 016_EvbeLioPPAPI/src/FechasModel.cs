/*
 * A start and end date as strings, with dd/MM/yyyy recorded only as DefaultValue metadata.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.API
{
    public class FechasModel
    {
        [DefaultValue("dd/MM/yyyy")]
        public String FechaInicio { get; set; }
        [DefaultValue("dd/MM/yyyy")]
        public String FechaFin { get; set; }
    }
}
