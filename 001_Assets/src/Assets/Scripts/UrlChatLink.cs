/*
 * Wraps a URL as a PitObject so it can be returned among chat link objects. It has no event
 * channels and no network command, and both its ArmoryUrl and ChatLink return the URL.
 */
using System.Collections.Generic;
using NUtility.Shared.Network;
using ThePit.Logic;
using ThePit.Logic.Events;

public class UrlChatLink : PitObject
{
    public readonly string Url;

    public UrlChatLink(string url)
    {
        this.Url = url;
    }

    public override IEnumerable<GameEventChannel> EventChannels
    {
        get { return new GameEventChannel[0]; }
    }

    public override string ArmoryUrl
    {
        get { return this.Url; }
    }

    public override string ChatLink
    {
        get { return this.Url; }
    }

    protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
    {
    }

    protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
    {
    }

    protected override ISbNetCommand GetNetCommand()
    {
        return null;
    }
}
