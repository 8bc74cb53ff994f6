/*
 * Holds a static service provider. Until Configure runs, GetScope without an argument returns
 * null. The caller owns the returned scope and must dispose it.
 */
using Microsoft.Extensions.DependencyInjection;
using System;

namespace Ixledex.Systems;

public class ServiceActivator
{
    internal static IServiceProvider? _serviceProvider;

    public static void Configure(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    public static IServiceScope? GetScope(IServiceProvider? serviceProvider = null)
    {
        var provider = serviceProvider ?? _serviceProvider;

        return provider?.GetRequiredService<IServiceScopeFactory>().CreateScope();
    }
}
