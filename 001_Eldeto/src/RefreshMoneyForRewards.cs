/*
 * A parameterless callback type; RootPanel assigns its RefreshCoin method to
 * RewardsModule.RefreshMoneyCallBack.
 */
using Eldeto.Common;
using UnityEngine;

public delegate void RefreshMoneyForRewards();
