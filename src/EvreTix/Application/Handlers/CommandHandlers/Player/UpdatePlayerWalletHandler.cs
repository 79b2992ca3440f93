/*
 * Replaces a player's wallet balance with NewAmount and saves it. The reply is Success carrying
 * the player's Id.
 */
using MediatR;
using EvreTix.Application.Commands.Player;
using EvreTix.Application.Responses;
using EvreTix.Core.Repositories;

namespace EvreTix.Application.Handlers.CommandHandlers.Player
{
    public class UpdatePlayerWalletHandler : IRequestHandler<UpdatePlayerWalletCommand, CommandResponse>
    {
        private readonly IPlayerRepository _playerRepository;

        public UpdatePlayerWalletHandler(IPlayerRepository playerRepository)
        {
            _playerRepository = playerRepository;
        }
        public async Task<CommandResponse> Handle(UpdatePlayerWalletCommand request, CancellationToken cancellationToken)
        {
            // Unlike the other handlers, this one has no NoAcess path for a PlayerId that matches
            // nothing.
            var player = await _playerRepository.GetByIdAsync(request.PlayerId);
            player.Wallet = request.NewAmount;
            await _playerRepository.UpdateAsync(player);
            return new Success() { Id = player.Id };
        }
    }
}
