/*
 * Holds a list of context items, starting empty.
 */
using System.Collections.Generic;

namespace DAL.Models.Configuration;

public class ContextInfoModel
{
    public List<ContextItemModel> ContextItems { get; set; } = [];
}
