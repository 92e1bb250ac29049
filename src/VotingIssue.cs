/*
 * Declares an issue for a Vote: description, option labels, chosen-option response, validity
 * check, AI choice per voter and targeted groups.
 */
using Assets.Code;
using System;
using System.Collections.Generic;

namespace Assets.Code
{
    public interface VotingIssue
    {
        String getDesc();
        List<String> getOpts();
        void takeResponse(int optIndex);
        bool isStillValid();
        int AI_Vote(Person voter);
        List<SocialGroup> getGroupTargets();
    }
}
