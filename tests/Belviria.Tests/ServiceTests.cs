// The game's server, from the start; its cloud save is tested through the options menu (OptionsTests).
using System;
using System.Collections.Generic;
using System.IO;
using BelviriaHost;
using UnityEngine;
using Xunit;

namespace Belviria.Tests
{
    public class ServiceTests
    {
        /// <summary>
        /// Takes the first "Data" node of a server reply and returns one named attribute from it.
        /// The shared-data reply carries each of its fields as an attribute of that node.
        /// </summary>
        static string Attr(BelviriaXML reply, string name)
        {
            return new BelviriaXMLNode(reply.SelectNodes("Data")[0]).GetAttributes(name);
        }

        /// <summary>
        /// Timing trace. The level-9 call runs at game time 0, followed by "wait 2" and about 1.7 s
        /// of frames in the one-second WaitFor. The "wait 16" then carries game time past 15 s
        /// after that call. The level-12 call is therefore outside its cooldown, and the call just
        /// after it is inside the new one.
        /// </summary>
        [Fact]
        public void OnlyAPlayerOfLevelTenOrMorePostsTheSharedDataOncePerCooldownAndReadsItBack()
        {
            using (var s = new Session())
            {
                BelviriaSavePlayer p = BelviriaUserData.GetSelectedPlayerData();
                int posts = 0;
                // Counts finished posts from the connector's event. It is subscribed before any
                // call so that no reply goes uncounted.
                BelviriaMysqlConnector.core.OnPostPlayerSharedDataFinish += reply => posts++;
                // A player under level 10 posts nothing.
                p.level = 9;
                s.Run("call BelviriaAutoSavePlayerDataToServer AutoSavePlayerDataToServer\nwait 2");
                // WaitFor returns false when the condition still fails after one real second of
                // frames. Here that means the level-9 call posted nothing.
                Assert.False(Session.WaitFor(() => posts > 0, 1));

                // After that call's cooldown, a player of level 12 does.
                s.Run("wait 16");
                p.level = 12;
                p.golds = 321f;
                s.Run("call BelviriaAutoSavePlayerDataToServer AutoSavePlayerDataToServer");
                Assert.True(Session.WaitFor(() => posts == 1));

                // Within the 15 s cooldown a second call is dropped.
                p.golds = 999f;
                s.Run("call BelviriaAutoSavePlayerDataToServer AutoSavePlayerDataToServer\nwait 2");
                Assert.False(Session.WaitFor(() => posts > 1, 1));

                BelviriaXML got = null;
                // Subscribed before the request so that the reply, which arrives during later
                // frames, is captured.
                BelviriaMysqlConnector.core.OnGetPlayerSharedDataFinish += reply => got = reply;
                p.GetSharedDataFromServer("", "");
                Assert.True(Session.WaitFor(() => got != null));
                // Level 12 and 321 gold come from the one accepted post. The error and validity
                // attributes show that the read itself succeeded.
                Assert.Equal(new[] { "0", "1", "12", "321", "alice" },
                    new[] { Attr(got, "error"), Attr(got, "isValid"), Attr(got, "level"), Attr(got, "golds"), Attr(got, "used_character") });
            }
        }

        [Fact]
        public void AFailedServerRequestGivesTheCallersNullNotAnException()
        {
            using (var s = new Session())
            {
                ServerHost.Stop();
                BelviriaMysqlConnector server = BelviriaMysqlConnector.core;
                var replies = new List<BelviriaXML>();
                // All four completion events feed one list, so a null reply is added as a null
                // entry and still counts toward the total.
                server.OnClaimCouponFinish += replies.Add;
                server.OnGetConstantFinish += replies.Add;
                server.OnPostPlayerSharedDataFinish += replies.Add;
                server.OnGetPlayerSharedDataFinish += replies.Add;

                // Console output is captured to check the game's own log. The finally block puts
                // the real writer back even if the wait assertion throws.
                TextWriter console = Console.Out;
                var log = new StringWriter();
                Console.SetOut(log);
                try
                {
                    BelviriaSavePlayer p = BelviriaUserData.GetSelectedPlayerData();
                    server.ClaimCouponFromServer("WELCOME");
                    server.GetConstantFromServer();
                    p.PostSharedDataToServer();
                    p.GetSharedDataFromServer("", "");
                    // Waits until every one of the four callbacks has fired, whatever it was
                    // given.
                    Assert.True(Session.WaitFor(() => replies.Count == 4));
                }
                finally
                {
                    Console.SetOut(console);
                }
                // A new array of four is four nulls. The element-wise comparison therefore proves
                // that each callback got null rather than a reply object.
                Assert.Equal(new BelviriaXML[4], replies);
                Assert.DoesNotContain("Exception", log.ToString());
                Assert.Contains("NO INTERNET CONNECTION", log.ToString());
            }
        }
    }
}
