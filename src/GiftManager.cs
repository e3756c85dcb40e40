/*
 * A queue of pending rewards. AddGift appends a gift unless its id is already present, GetGift
 * peeks at the oldest without removing it, and CollectGift runs the gift's callback before
 * removing it.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiftManager : MonoBehaviour 
{
	public delegate void CollectAction(Gift gift);
	
    public class Gift
    {
        public Gift(int _id, string _msg, int _xp, int _cash, CollectAction _callback)
        {
            id = _id;
            message = _msg;
            xpReward = _xp;
            cashReward = _cash;
            collectCallback = _callback;
        }

        /// <summary>
        /// The callback may be null, in which case collecting only removes the gift.
        /// </summary>
        public void CollectReward()
        {
			if(collectCallback != null)
				collectCallback(this);
        }

		public int id;
		public string message;
        public int xpReward;
        public int cashReward;
		public CollectAction collectCallback;
    }

    public List<Gift> arrGifts = new List<Gift>();

    public void AddGift(int _id, string _msg, int _xp, int _cash, CollectAction _callback)
    {
        if (!CheckGift(_id))
            arrGifts.Add(new Gift(_id, _msg, _xp, _cash, _callback));
    }

    public Gift GetGift()
    {
        return (arrGifts.Count > 0) ? arrGifts[0] : null;
    }

    /// <summary>
    /// Checks for a gift with this id, so duplicate ids are never queued.
    /// </summary>
    public bool CheckGift(int _id)
    {
		return arrGifts.Find(delegate(Gift x) {return x.id == _id;}) != null;
    }

    public void CollectGift(Gift gift)
    {
        gift.CollectReward();
        arrGifts.Remove(gift);
    }
}
