/*
 * Checks two data-library rules without any scene setup: conversion between CurrencyType values
 * and their string codes, and MatchmakingTicket expiry against the current clock.
 */
using System;
using TelreRex.Data;
using TelreRex.Matchmaking;
using Xunit;

/// <summary>
/// The data library's rules: currency codes and matchmaking ticket expiry.
/// </summary>
public class TelreRexTests
{
    [Fact]
    public void CurrencyCodesRoundTripAndUnknownCodesAreNone()
    {
        foreach (CurrencyType type in new[] { CurrencyType.Gold, CurrencyType.Gems, CurrencyType.RealMoney })
        {
            Assert.Equal(type, CurrencyTypeConverter.FromString(CurrencyTypeConverter.FromCurrencyType(type)));
        }
        // Lowercase "gc" still parses, so matching ignores case.
        Assert.Equal(CurrencyType.Gold, CurrencyTypeConverter.FromString("gc"));
        Assert.Equal(CurrencyType.None, CurrencyTypeConverter.FromString("XX"));
        // An unknown code maps to None, but None maps back to an empty string, not "XX".
        Assert.Equal("", CurrencyTypeConverter.FromCurrencyType(CurrencyType.None));
        // Null throws rather than giving None.
        Assert.Throws<NullReferenceException>(() => CurrencyTypeConverter.FromString(null));
    }

    [Fact]
    public void TicketExpiresOnceItsDatePasses()
    {
        var ticket = new MatchmakingTicket { ExpirationDate = DateTime.Now.AddSeconds(MatchmakingTicket.TicketDurationSeconds) };
        Assert.False(ticket.HasExpired());
        // One second in the past is enough for HasExpired to report true.
        ticket.ExpirationDate = DateTime.Now.AddSeconds(-1);
        Assert.True(ticket.HasExpired());
    }
}
