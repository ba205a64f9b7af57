/*
 * Uses reflection to check that every static non-public string property of Strings returns a
 * non-empty value, naming the property that fails.
 */
using System.Reflection;
using IxbeDex.MediaControlsExtension.Resources;

namespace IxbeDex.MediaControlsExtension.Tests;

public sealed class StringsTests
{
    [Fact]
    public void EveryTextIsInTheResources()
    {
        var texts = typeof(Strings).GetProperties(BindingFlags.Static | BindingFlags.NonPublic)
            .Where(p => p.PropertyType == typeof(string));

        Assert.All(texts, p => Assert.False(string.IsNullOrEmpty((string?)p.GetValue(null)), p.Name));
    }
}
