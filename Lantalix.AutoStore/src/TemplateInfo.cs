/*
 * Names a template and its nullable version, which defaults to 1.
 */
using System;

namespace Lantalix.AutoStore
{
    public class TemplateInfo
    {
        public string Name { get; set; }
        public int? Version { get; set; } = 1;
    }
}
